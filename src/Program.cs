/*
 * Starts the desktop app. With no arguments, a named mutex keeps a second copy from running; that
 * copy signals the running window and exits. The book download path comes from a stored
 * "cache_path" value, or falls back to a Users folder beside the executable. The PDF library and
 * database are then set up and temporary and log files are cleared. App.Main then runs the UI, and
 * the process exits with 0 on a normal return or 1 on any exception.
 */
using DigiBook.Db;
using DigiBook.Entity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Text.RegularExpressions;
using System.Threading;
using Util;
using Util.DB;

namespace DigiBook
{

    internal static class Program
    {
        /// <summary>
        /// Held in a static field so the mutex this instance owns stays referenced while the app
        /// runs.
        /// </summary>
        public static Mutex mutexSingleton = null;

        const string MUTEX_NAME = "7AB8219C-DE7B-4A09-B3D4-EAF1505861C1";
        private static NLog.Logger logger = NLog.LogManager.GetLogger("Program");
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        static int Main(string[] args)
        {
            logger.Info(@"************System Launched**************");
            try
            {
                // The single-instance check runs only when there are no arguments, so a launch
                // with any argument skips it.
                if (args.Length == 0)
                {
                    if (HasRunningApp())
                    {
                        JXP.Utilities.WindowMessages.SendMessage2WinByName(App.MSG_ACTIVEWIN, App.MessageWinName);
                        return 1;
                    }
                }
                else if (args[0] != "Open")
                {
                    // Any first argument other than "Open" is passed on as is; "Open" and any
                    // later arguments are ignored here.
                    Util.Http.Interface.UuasApi.mmrrtparameter = args[0];
                }

                var path = Register.GetValue("cache_path");
                // The stored path is used only if it is set and still exists; otherwise the
                // fallback is written back so later launches reuse it.
                if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
                {
                    path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Users");
                    GlobalData.SetBookDownloadPath(path);
                    Register.SetValue("cache_path", path);
                }
                else
                {
                    GlobalData.SetBookDownloadPath(path);
                }

                logger.Info("Init Foxit PDF...");
                BookReader.WPF.Library.Init();
                logger.Info("Init Sql DB...");
                DBEngine.Init();
                logger.Info("StartUp CleanUp...");
                // Log and temp pruning runs on its own thread, so it may still be running while
                // the database and UI start.
                startUpProcess();
                Util.FileHelper.DeleteFileInDir(AppDomain.CurrentDomain.BaseDirectory + @"\Cache\Tmp\");

                App.Main();
                Environment.Exit(0);
            }
            catch (Exception e)
            {
                logger.Error(e);
                Environment.Exit(1);
                return 1;
            }
            return 0;
        }

        private static bool HasRunningApp()
        {
            bool bIsNew;
            // Passing true asks for initial ownership; bIsNew comes back false when another
            // process already created a mutex of this name.
            mutexSingleton = new Mutex(true, MUTEX_NAME, out bIsNew);
            logger.Info(string.Format("Check Running instance:{0}", !bIsNew));
            return !bIsNew;
        }

        private static void startUpProcess()
        {
            new Thread(() =>
            {
                try
                {
                    // Everything in this block shares one try, so a missing logs folder also skips
                    // the Log folder cleanup below.
                    FileHelper.DeleteFileInDir(AppDomain.CurrentDomain.BaseDirectory + @"Temp\Cache\");
                    DirectoryInfo directoryInfo = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + "logs\\");
                    List<FileInfo> lstFI = new List<FileInfo>(directoryInfo.GetFiles());

                    // Each name pattern is pruned as a separate group, so each group keeps its own
                    // seven newest days.
                    List<FileInfo> tmpFIs = lstFI.FindAll(f => new Regex(@"Setup Log*").IsMatch(f.Name));
                    deleteLog(tmpFIs);

                    tmpFIs = lstFI.FindAll(f => new Regex(@"[0-9]+-[0-9]+-[0-9]+.log").IsMatch(f.Name));
                    deleteLog(tmpFIs);

                    DirectoryInfo directoryInfoNew = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + @"Log\");
                    deleteLog(new List<FileInfo>(directoryInfoNew.GetFiles()));

                }
                catch (System.IO.DirectoryNotFoundException)
                {
                    logger.Info(@"Log directory not found,exit log clearing");
                }catch (Exception ex)
                {
                    logger.Error(ex);
                }

                
            }).Start();
            // Started on the calling thread right after the cleanup thread, without waiting for it
            // to finish.
            Util.SystemHelper.initPcParamTask.Start();
        }

        /// <summary>
        /// Keeps files from the seven most recent distinct last-write dates in the group and
        /// deletes older ones. For example, files spread over nine dates lose the two oldest dates'
        /// files, while seven or fewer dates delete nothing.
        /// </summary>
        private static void deleteLog(List<FileInfo> tmpFIs)
        {
            int reverseTime = 7;
            List<DateTime> lstReserveTime = new List<DateTime>();
            tmpFIs.ForEach(f =>
            {
                if (!lstReserveTime.Contains(f.LastWriteTime.Date))
                    lstReserveTime.Add(f.LastWriteTime.Date);
            });
            // Sorts newest first, so a date's index is its rank by recency and indexes 7 and up
            // are the dates to drop.
            lstReserveTime.Sort((left, right) =>
            {
                if (DateTime.Compare(left, right) > 0)
                    return -1;
                else if (DateTime.Compare(left, right) == 0)
                    return 0;
                return 1;
            });
            if (lstReserveTime.Count > reverseTime)
            {
                foreach (FileInfo f in tmpFIs)
                {
                    if (lstReserveTime.IndexOf(f.LastWriteTime.Date) >= reverseTime)
                    {
                        FileHelper.DeleteSingleFile(f.FullName);
                    }
                }
            }
        }
    }
}
