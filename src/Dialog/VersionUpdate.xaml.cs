/*
 * Shows an update prompt and decides, from a server version response, whether a newer version
 * exists, then hands the work to an external launcher or updater process and closes the owning
 * windows. The static check methods fetch and parse the version data, set the shared static
 * VersionNumber and UpdateType, and queue a dialog on the owner's dispatcher. Confirm_btnClick
 * later reads UpdateType to choose the incremental path ("0": start the launcher) or the
 * full-package path ("1": run an installer already on disk, or start the downloader and wait for a
 * marker file). A small XML record in the config folder stores when the user chose to be reminded
 * later and for which version. IsPrompt reads that record through RecordDate and returns false for
 * seven days while the version matches. Because VersionNumber and UpdateType are static, a check
 * must have run before the confirm button can take the right branch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Reflection;
using System.IO;
using System.Threading;
using DigiBook.Utils;
using System.Xml;
using Newtonsoft.Json;

namespace DigiBook.Dialog
{
    /// <summary>
    /// VersionUpdate.xaml 的交互逻辑
    /// </summary>
    public partial class VersionUpdate : Window
    {

        static NLog.Logger logger = NLog.LogManager.GetLogger(typeof(VersionUpdate).ToString());

        string CurWorkingPath = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Marker file that BeginTrackDLStatus polls for once a second; when it appears, the owning
        /// windows are closed.
        /// </summary>
        string updateFilePath = AppDomain.CurrentDomain.BaseDirectory + "Cache\\Packages\\update";

        /// <summary>
        /// Folder of the launcher; StartDigiBookLauncher uses it both to locate the executable and
        /// as the working directory.
        /// </summary>
        string DigiBookLauncherFilePath = AppDomain.CurrentDomain.BaseDirectory + "DigiBookLauncher";

        /// <summary>
        /// Read only by CheckUpdate: when true, a forced update does not shut the application down
        /// after the dialog closes.
        /// </summary>
        static bool bConfirmedUpdate = false;

        /// <summary>
        /// Target version from the latest check, shared by all dialogs; IsPrompt compares the
        /// stored record against it, and Cancel_btnClick writes it into that record.
        /// </summary>
        private static string VersionNumber = string.Empty;

        //增量更新标识
        private static string UpdateType = string.Empty;

        /// <summary>
        /// Used by the obsolete checks; a false argument collapses the Cancel button at
        /// construction. Setting DataContext to the window itself lets bindings resolve against its
        /// own properties.
        /// </summary>
        private VersionUpdate(bool IsCancel)
        {
            this.InitializeComponent();

            if (!IsCancel)
            {
                Cancel.Visibility = Visibility.Collapsed;
            }
            this.DataContext = this;
        }

        /// <summary>
        /// Used by CheckUpdateEx and CheckUpdateExNew; here Cancel visibility is decided later in
        /// Window_Loaded from IsCanCancel.
        /// </summary>
        private VersionUpdate()
        {
            this.InitializeComponent();

            this.DataContext = this;
        }

        /// <summary>
        /// False marks a forced update: Window_Closing refuses to close, Window_Loaded hides Cancel
        /// and the remember box, and Cancel_btnClick does nothing.
        /// </summary>
        public bool IsCanCancel { get; set; }

        public string VersionLink { get; set; }

        /// <summary>
        /// DLUrl is passed to the downloader and opened by the hyperlink handlers; DLPath is the
        /// local installer path built by GetPackagePath.
        /// </summary>
        public string DLUrl { get; set; }
        public string DLPath { get; set; }

        public string UpdateInfo { get; set; }

        public string CurVersion { get; set; }
        public string NewVersion { get; set; }
        
        public string IsThisPrompt { get; set; }

        /// <summary>
        /// 在启动器检测后会执行第二次，当前参数是判断是否是登录界面的更新提示
        /// </summary>
        public bool IsLoginShow { get; set; }

        /// <summary>
        /// Checked against the disk on every read, so the label switches once the installer file
        /// exists at DLPath.
        /// </summary>
        public string BtnText
        {
            get
            {
                return (File.Exists(this.DLPath) ? "马上安装" : "立刻下载");

            }

        }

        public Visibility HplVis
        {
            get
            {
                // Hidden rather than Collapsed, so the link keeps its layout space when the
                // installer is already present.
                return (File.Exists(this.DLPath) ? Visibility.Hidden : Visibility.Visible);
            }
        }

        /// <summary>
        /// Only a cancellable (optional) update can be dismissed; for a forced one the click is
        /// ignored.
        /// </summary>
        void Cancel_btnClick(object sender, RoutedEventArgs e)
        {
            if (IsCanCancel)
            {
                // Ticking "remember" stores the current time and VersionNumber, so IsPrompt
                // returns false for this version for the next seven days.
                if (remember_MG.IsChecked.Value)
                {
                    VersionUpdate.InstallPrompt(DateTime.Now.ToString(), VersionUpdate.VersionNumber);
                }
                //这里是登录界面本次提示关闭的时候
                if (this.Owner is DigiBook.Dialog.LoginWindow)
                {
                    // When the dialog did not come from the login screen's own check (IsLoginShow
                    // false) and a login parameter is present, closing the prompt continues that
                    // login.
                    if (!this.IsLoginShow && !string.IsNullOrEmpty(Util.Http.Interface.UuasApi.mmrrtparameter))
                    {
                        (this.Owner as DigiBook.Dialog.LoginWindow).MmrrtDoLogin();
                    }
                }
                this.Close();
            }
        }

        /// <summary>
        /// Returns false after logging any exception, and Confirm_btnClick then leaves the program
        /// running; true means the start call returned without throwing.
        /// </summary>
        public bool StartDigiBookLauncher(string parameter)
        {
            try
            {
                string launcherPath = System.IO.Path.Combine(DigiBookLauncherFilePath, "DigiBookLauncher.exe");

                //[1] 杀进程
                KillProcByName("DigiBookLauncher");

                System.Diagnostics.ProcessStartInfo p = new System.Diagnostics.ProcessStartInfo();
                // The path is quoted because the base directory may contain spaces.
                p.FileName = "\"" + launcherPath + "\"";
                // Example: parameter abc gives the argument string "abc" update with a trailing
                // space.
                p.Arguments = "\"" + parameter + "\" update ";
                p.CreateNoWindow = true;
                p.UseShellExecute = true;
                p.WorkingDirectory = DigiBookLauncherFilePath;
                p.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
                System.Diagnostics.Process.Start(p);


            }
            catch (Exception ex)
            {
                logger.Error("更新程序： " + ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 此方法用于杀掉指定进程
        /// </summary>
        /// <param name="procName">进程名称</param>
        public static void KillProcByName(string procName)
        {
            // Process names are matched without the .exe extension. An exception from Kill is not
            // caught here and reaches the caller.
            Process[] pro = System.Diagnostics.Process.GetProcessesByName(procName);
            foreach (Process p in pro)
            {
                p.Kill();

            }
        }

        /// <summary>
        /// Acts only when UpdateType is "0" or "1"; any other value, including the empty default
        /// before a check, leaves the click without effect.
        /// </summary>
        void Confirm_btnClick(object sender, RoutedEventArgs e)
        {
            // 增量更新
            if (UpdateType == "0")
            {
                // Without a running launcher the program stays open.
                if (!StartDigiBookLauncher(DigiBook.Dialog.AboutWindow.AssemblyDescription))
                    return;

                // 退出主程序 杀进程判断条件 读取进程文件，若过程中有更新的情况则不按回车是否的情况下 会出现未关闭进程
                if (this.Owner is DigiBook.Dialog.AboutWindow)
                {
                    // When the owner is the about window, the main window is closed instead,
                    // queued through its dispatcher so it runs after this handler returns.
                    Application.Current.MainWindow.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Application.Current.MainWindow.Close();
                    }));
                    return;
                }

                // Otherwise closing the owner ends the session it hosts; the launcher started
                // above carries on with the update.
                this.Owner.Close();

                return;
            }

            // 全量更新
            if (UpdateType == "1")
            {

                //[1] 这部分处理工具的下载
                ProcessStartInfo p = new ProcessStartInfo();

                // If the full installer is already on disk, any running updater processes are
                // killed and the installer is started with /SILENT, passed as-is.
                if (File.Exists(DLPath))// GepUpdater完整包已存在则直接调用进行升级,否则先下载完整包再升满.
                {
                    // 关闭启动器
                    Process[] pro = Process.GetProcessesByName("GepUpdater");

                    foreach (Process p1 in pro)
                    {
                        p1.Kill();
                    }
                    p.FileName = "\"" + DLPath + "\"";
                    p.CreateNoWindow = true;
                    p.UseShellExecute = false;
                    p.Arguments = "/SILENT";
                    p.WindowStyle = ProcessWindowStyle.Normal;
                    System.Diagnostics.Process.Start(p);
                    //关闭废弃所有未关闭窗口
                    if (this.Owner is DigiBook.Dialog.AboutWindow)
                    {
                        Application.Current.MainWindow.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Application.Current.MainWindow.Close();
                        }));
                        return;
                    }

                    this.Owner.Close();
                }
                else
                {
                    // Otherwise the downloader in the base directory gets the URL and the quoted
                    // target path. Example: DLUrl u and DLPath C:\App\Cache\Packages\1.3.0.exe
                    // give u "C:\App\Cache\Packages\1.3.0.exe".
                    p.FileName = "\"" + CurWorkingPath + "GepUpdater.exe\"";
                    p.Arguments = this.DLUrl + " " + "\"" + DLPath + "\"";
                    p.CreateNoWindow = true;
                    p.UseShellExecute = false;
                    p.WindowStyle = ProcessWindowStyle.Normal;
                    Process.Start(p);

                    // A forced update closes the application at once; an optional one keeps
                    // running and waits for the marker file.
                    if (!IsCanCancel)
                    {
                        //关闭废弃所有未关闭窗口
                        if (this.Owner is DigiBook.Dialog.AboutWindow)
                        {
                            Application.Current.MainWindow.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                Application.Current.MainWindow.Close();
                            }));
                            return;
                        }

                        this.Owner.Close();

                        return;
                    }
                    //开启升级后系统状态监听
                    BeginTrackDLStatus();

                    // The watcher thread keeps running after this dialog closes and later closes
                    // the owner through this window's dispatcher.
                    this.Close();
                }
            }

        }
        //拖动窗体
        void StackPanel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging starts only when the press did not land on a Button, so buttons still
            // receive their clicks.
            if ((e.Source as Button) == null)
                this.DragMove();
        }

        void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            logger.Log(NLog.LogLevel.Info, "打开下载链接，URL:" + this.DLUrl);
            // The URL goes to the shell, which opens it with the default handler.
            System.Diagnostics.Process.Start(this.DLUrl);
        }

        /// <summary>
        /// Runs synchronously on the main window's dispatcher. It uses plain string inequality
        /// rather than versionCompare, so any difference from the local version, older or newer,
        /// opens the dialog.
        /// </summary>
        [Obsolete]
        public static bool Check()
        {
            bool Result = false;
            if (MainWindowNew.Instance != null)
            {
                MainWindowNew.Instance.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        var newVersion = DigiBook.Utils.HttpUtils.GetVersionNo();

                        if ((null == newVersion) || string.IsNullOrWhiteSpace(newVersion.VersionNumber))
                        {
                            return;
                        }
                        string local = DigiBook.Dialog.AboutWindow.VersionNo;
                        if (!newVersion.VersionNumber.Equals(local, StringComparison.CurrentCultureIgnoreCase))
                        {
                            Result = true;
                            // The comparison with true treats any other value as optional, which
                            // allows Cancel.
                            VersionUpdate dlg = new VersionUpdate(!(newVersion.IsUpdate == true))
                            {
                                VersionLink = newVersion.DownLink,
                                IsCanCancel = !(newVersion.IsUpdate == true),
                                Owner = MainWindowNew.Instance,
                            };
                            dlg.ShowDialog();

                            // After the modal dialog returns, a forced update shuts the
                            // application down regardless of the user's choice.
                            if (newVersion.IsUpdate == true)
                            {
                                MainWindowNew.Instance.Close();
                                Application.Current.Shutdown();
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        logger.Error(e);
                    }
                }));
            }
            return Result;
        }

        /// <summary>
        /// 拉起VersionUpdate检测版本，版本不一致进行更新操作
        /// </summary>
        /// <param name="Owner"></param>
        [Obsolete]
        public static void CheckUpdate(Window Owner)
        {
            // The version is fetched on the calling thread and only the UI work is queued on the
            // owner's dispatcher; with a null Owner nothing is shown.
            logger.Log(NLog.LogLevel.Info, "开始检测更新");
            var newVersion = DigiBook.Utils.HttpUtils.GetVersionNo();
            Owner?.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (newVersion == null || string.IsNullOrWhiteSpace(newVersion.VersionNumber))
                {
                    logger.Log(NLog.LogLevel.Info, "获取更新信息失败");
                    return;
                }
                if (versionCompare(DigiBook.Dialog.AboutWindow.VersionNo, newVersion.VersionNumber))
                {
                    VersionUpdate dlg = new VersionUpdate(!(newVersion.IsUpdate == true))
                    {
                        VersionLink = newVersion.DownLink,
                        IsCanCancel = !(newVersion.IsUpdate == true),
                        Owner = Owner,
                    };
                    dlg.ShowDialog();

                    if ((newVersion.IsUpdate == true) && !bConfirmedUpdate)
                    {
                        Owner?.Close();
                        Application.Current.Shutdown();
                    }
                }
            }));
        }

        [Obsolete]
        public static int CheckUpdateEx(Window Owner, bool isShow = true)
        {
            string JsonResult = string.Empty;
            string VerNum = string.Empty;
            string curVersion = DigiBook.Dialog.AboutWindow.VersionNo;
            // Returns 0 for no newer version, 1 for a dialog, 2 for a silent update, and -1 when
            // fetching or parsing fails.
            int Result = 0;//0：无新版升级 1：弹窗升级 2：静默升级
            DigiBook.Models.Commodity.Book.VersionCheck.VersionInfo vInfo = new DigiBook.Models.Commodity.Book.VersionCheck.VersionInfo();

            try
            {
                if (Util.Http.HttpEngine.BookApi.GetVersionInfo(ref JsonResult))
                {

                    //解析JsonResult
                    vInfo = JsonConvert.DeserializeObject<DigiBook.Models.Commodity.Book.VersionCheck.VersionInfo>(JsonResult);

                    // versionCompare is true only when the remote version is newer, or when either
                    // string does not parse.
                    if (versionCompare(curVersion, vInfo.Data.VersionNumber))
                    {
                        VersionNumber = vInfo.Data.VersionNumber;
                        // A dialog is wanted when the reminder is not snoozed, the update is
                        // forced ("1"), or the caller asks to show it. Example: snoozed, not
                        // forced, isShow false gives 2.
                        if (IsPrompt() || vInfo.Data.ForcedUpdate == "1" || isShow)
                        {
                            Result = 1;
                        }
                        else
                        {
                            Result = 2;
                        }
                        // Throws for a version that would resolve outside the packages folder; the
                        // catch below turns that into -1.
                        string packagePath = GetPackagePath(vInfo.Data.VersionNumber);
                        // The dialog is built on the owner's dispatcher even for a silent result,
                        // but only shown when Result is 1.
                        Owner?.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            VersionUpdate dlg = new VersionUpdate();
                            dlg.IsCanCancel = (vInfo.Data.ForcedUpdate != "1");
                            dlg.DLPath = packagePath;
                            dlg.DLUrl = vInfo.Data.DownloadLink;
                            dlg.UpdateInfo = vInfo.Data.UpdateDescribe;
                            dlg.CurVersion = curVersion;
                            dlg.NewVersion = vInfo.Data.VersionNumber;
                            VersionUpdate.VersionNumber = vInfo.Data.VersionNumber;
                            dlg.Owner = Owner;
                            dlg.IsLoginShow = isShow;
                            if (isShow)
                                dlg.remember_MG.Visibility = Visibility.Visible;
                            if (Result == 1)
                                dlg.ShowDialog();
                        }));
                    }
                    return Result;
                }
                logger.Log(NLog.LogLevel.Info, "获取更新信息失败");
                return -1;
            }
            catch (Exception e)
            {
                logger.Log(NLog.LogLevel.Info, string.Format("获取更新信息失败:{0}", e));
                return -1;
            }

        }

        /// <summary>
        /// The current check: it reads a list of download entries, records whether the update is
        /// incremental in UpdateType, and returns the same codes as CheckUpdateEx (0, 1, 2, -1).
        /// </summary>
        public static int CheckUpdateExNew(Window Owner, bool isShow = true)
        {
            string JsonResult = string.Empty;
            string curVersion = DigiBook.Dialog.AboutWindow.VersionNo;
            int Result = 0;//0：无新版升级 1：弹窗升级 2：静默升级
            string UpdateInfo = string.Empty;                        // 添加更新信息
            List<DigiBook.Models.Commodity.Book.VersionCheck.VersionInfoNew.DLM> UpdateList = new List<DigiBook.Models.Commodity.Book.VersionCheck.VersionInfoNew.DLM>(); // 添加更新信息
            string newVersion = string.Empty;//静默升级版本

            DigiBook.Models.Commodity.Book.VersionCheck.VersionInfoNew vInfo = new DigiBook.Models.Commodity.Book.VersionCheck.VersionInfoNew();

            try
            {
                if (Util.Http.HttpEngine.BookApi.GetVersionInfoNew(ref JsonResult))
                {

                    //解析JsonResult
                    vInfo = JsonConvert.DeserializeObject<DigiBook.Models.Commodity.Book.VersionCheck.VersionInfoNew>(JsonResult);

                    // Any value other than 1 skips everything and returns 0.
                    if (vInfo.Data.IfUpdate == 1)
                    {
                        // 记录增量更新标识
                        UpdateType = vInfo.Data.IfIncremental.ToString();

                        // 每个版本 都有一些列号
                        for (int i = 0;i < vInfo.Data.DownloadMes.Length;i++)
                        {
                            // Each entry is copied into UpdateList. After the loop, UpdateInfo and
                            // newVersion hold the last entry's values, while the version number,
                            // link and package path below come from the first. Example: entries
                            // 1.2.0 then 1.3.0 show 1.3.0 in the dialog but store VersionNumber
                            // 1.2.0.
                            DigiBook.Models.Commodity.Book.VersionCheck.VersionInfoNew.DLM upM = new DigiBook.Models.Commodity.Book.VersionCheck.VersionInfoNew.DLM();
                            
                            upM.DownloadLink    = vInfo.Data.DownloadMes[i].DownloadLink;
                            upM.TargetVersion   = vInfo.Data.DownloadMes[i].TargetVersion;
                            upM.TargetNumber    = vInfo.Data.DownloadMes[i].TargetNumber;
                            upM.UpdateDescribe  = vInfo.Data.DownloadMes[i].UpdateDescribe;

                            UpdateList.Add(upM);

                            UpdateInfo = vInfo.Data.DownloadMes[i].UpdateDescribe;
                            newVersion = vInfo.Data.DownloadMes[i].TargetVersion;

                        }

                        // An empty DownloadMes array throws here; the catch returns -1.
                        VersionNumber = vInfo.Data.DownloadMes[0].TargetVersion;//获取更新版本号

                        // IsMandatory is compared through its text, so only a value printing as 1
                        // forces the prompt.
                        if (IsPrompt() || (vInfo.Data.IsMandatory.ToString() == "1") || isShow)
                        {
                            Result = 1;
                        }
                        else
                        {
                            Result = 2;//静默跟新
                        }
                        string packagePath = GetPackagePath(vInfo.Data.DownloadMes[0].TargetVersion);
                        Owner?.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            VersionUpdate dlg = new VersionUpdate();
                            // IsLoginShow is not set here, so it stays false and Cancel_btnClick
                            // may continue a pending login.
                            dlg.IsCanCancel     = (vInfo.Data.IsMandatory != 1);
                            dlg.DLPath          = packagePath;
                            dlg.DLUrl           = vInfo.Data.DownloadMes[0].DownloadLink;
                            dlg.UpdateInfo      = UpdateInfo;
                            dlg.CurVersion      = curVersion;
                            dlg.NewVersion      = newVersion;
                            VersionUpdate.VersionNumber = vInfo.Data.DownloadMes[0].TargetVersion;
                            dlg.Owner           = Owner;
                            if (isShow)
                                dlg.remember_MG.Visibility = Visibility.Visible;
                            if (Result == 1)
                                dlg.ShowDialog();
                        }));
                    }
                    return Result;
                }
                logger.Log(NLog.LogLevel.Info, "获取更新信息失败");
                return -1;
            }
            catch (Exception e)
            {
                logger.Log(NLog.LogLevel.Info, string.Format("获取更新信息失败:{0}", e));
                return -1;
            }

        }

        /// <summary>
        /// 根据版本号得到完整包路径，路径必须位于 Cache\Packages 目录内
        /// </summary>
        private static string GetPackagePath(string version)
        {
            // Both paths are normalised with GetFullPath, so the prefix test rejects versions
            // containing .. or rooted parts. Example: version ..\x resolves to the base
            // directory's Cache\x.exe, which lies outside Packages and throws. A null version
            // throws NullReferenceException at Trim.
            string packageDir = System.IO.Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "Cache\\Packages\\");
            string packagePath = AppDomain.CurrentDomain.BaseDirectory + "Cache\\Packages\\" + version.Trim() + ".exe";
            if (!System.IO.Path.GetFullPath(packagePath).StartsWith(packageDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException("更新包路径无效: " + version);
            }
            return packagePath;
        }

        /// <summary>
        /// 版本号一样，则不进行更新；
        /// 本地版本格式包含“XX.XX.XX.XX”按照“.”分隔进行比较，远程服务器版本格式不知道则直接比较
        /// </summary>
        /// <param name="strVerLocal"></param>
        /// <param name="strVerRemote"></param>
        /// <returns></returns>
        private static bool versionCompare(string strVerLocal, string strVerRemote)
        {
            try
            {
                logger.Log(NLog.LogLevel.Info, "本地版本号:" + strVerLocal + ",远程版本号:" + strVerRemote);
                string[] verLocalArr = strVerLocal.Split('.');
                string[] verRemoteArr = strVerRemote.Split('.');
                // Fewer than three parts, or a part that int.Parse rejects, ends in the catch
                // below.
                if (verLocalArr.Count() >= 3 && verRemoteArr.Count() >= 3)
                {
                    if (int.Parse(verRemoteArr[0]) > int.Parse(verLocalArr[0]))
                    {
                        return true;
                    }
                    else if (int.Parse(verRemoteArr[0]) == int.Parse(verLocalArr[0]))
                    {
                        if (int.Parse(verRemoteArr[1]) > int.Parse(verLocalArr[1]))
                        {
                            return true;
                        }
                        else if (int.Parse(verRemoteArr[1]) == int.Parse(verLocalArr[1]))
                        {
                            if (int.Parse(verRemoteArr[2]) > int.Parse(verLocalArr[2]))
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                }
                else
                {
                    throw new Exception();
                }
            }
            catch (System.Exception)
            {
                logger.Log(NLog.LogLevel.Info, "远程版本号格式不匹配！");
                // In the fallback any textual difference, ignoring case, counts as newer. Example:
                // local 1.2.3 and remote beta give true.
                return strVerRemote.Equals(strVerLocal, StringComparison.CurrentCultureIgnoreCase) ? false : true;
            }
        }

        /// <summary>
        /// Polls once a second with no time limit. Because the thread is a background thread, it
        /// does not keep the process alive if the application exits first.
        /// </summary>
        private void BeginTrackDLStatus()
        {
            new Thread(() =>
            {
                //监测更新标识待更新
                while (true)
                {
                    if (File.Exists(this.updateFilePath))
                        break;
                    Thread.Sleep(1000);
                }

                logger.Log(NLog.LogLevel.Info, "检测到更新标识文件...");
                // Closing windows needs the UI thread, so the close is marshalled through this
                // window's dispatcher.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    //关闭程序
                    if (this.Owner is DigiBook.Dialog.AboutWindow)
                    {
                        Application.Current.MainWindow.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Application.Current.MainWindow.Close();
                        }));
                        return;
                    }

                    this.Owner.Close();
                }));
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// While the update is forced, every close request on this dialog is refused.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!IsCanCancel)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Opens the download link and then closes the owner, or calls AboutWindow.Shut when the
        /// owner is the about window.
        /// </summary>
        private void Hyperlink_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            logger.Log(NLog.LogLevel.Info, "打开下载链接，URL:" + this.DLUrl);
            System.Diagnostics.Process.Start(this.DLUrl);
            Owner?.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (this.Owner is DigiBook.Dialog.AboutWindow)
                {
                    DigiBook.Dialog.AboutWindow.Shut();
                    return;
                }
                this.Owner.Close();
            }));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Hidden keeps layout space, unlike the Collapsed used by the other constructor.
            if (!IsCanCancel)
            {
                Cancel.Visibility = Visibility.Hidden;
                remember_MG.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Returns false (stay quiet) only when the stored date parses, is less than seven days
        /// old, and the stored version equals VersionNumber. Example: snoozed on day 0 for 1.3.0
        /// gives false on day 4 and true on day 8, or true as soon as the version becomes 1.4.0.
        /// </summary>
        public static bool IsPrompt()
        {
            DateTime dt_now = DateTime.Now;
            DateTime dt_record = new DateTime();
            string verArrRemote = string.Empty;
            string dateTime = string.Empty;
            DigiBook.Dialog.VersionUpdate.RecordDate(out dateTime, out verArrRemote);

            // The date was written with DateTime.Now.ToString and is read back with TryParse, both
            // using the current culture. The version match is ordinal and case-sensitive.
            if (!string.IsNullOrEmpty(dateTime) && DateTime.TryParse(dateTime, out dt_record) && dt_now < dt_record.AddDays(7) && verArrRemote.Equals(VersionNumber))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Overwrites the DateTime and VerArrRemote nodes of the existing record. A missing file or
        /// missing nodes throw, and the exception is only logged, so nothing is saved.
        /// </summary>
        public static void InstallPrompt(string time, string ver)
        {
            try
            {

                string filepath = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, @"config\Recordconfig.XML");
                XmlDocument xmldoc = new XmlDocument();
                // A null XmlResolver stops the loader from resolving external resources referenced
                // by the file.
                xmldoc.XmlResolver = null;
                xmldoc.Load(filepath); //装入指定的xml文件
                XmlNode root = xmldoc.SelectSingleNode("root");
                XmlNode element = root.SelectSingleNode("Record");
                XmlNode dt = element.SelectSingleNode("DateTime");
                dt.InnerText = time;
                XmlNode verArr = element.SelectSingleNode("VerArrRemote");
                verArr.InnerText = ver;
                xmldoc.Save(filepath);

            }
            catch (Exception e)
            {
                logger.Log(NLog.LogLevel.Error, "记录时间与版本号失败: " + e.Message);
            }

        }

        /// <summary>
        ///创建XML文档文件
        /// </summary>
        public static void CreateRecordDate(string xmlFile)
        {
            // Writes a root/Record skeleton with empty DateTime and VerArrRemote nodes, so later
            // reads and InstallPrompt find both nodes. Any failure is silently ignored.
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                //创建文档流头部的描述节点
                XmlDeclaration xmldecl = xmlDocument.CreateXmlDeclaration("1.0", "UTF-8", null);
                xmlDocument.AppendChild(xmldecl);

                //创建文档根节点
                XmlElement root = xmlDocument.CreateElement("root");
                xmlDocument.AppendChild(root);

                XmlElement record = xmlDocument.CreateElement("Record");
                XmlElement datetime = xmlDocument.CreateElement("DateTime");
                datetime.InnerText = "";
                record.AppendChild(datetime);
                XmlElement verArrRemote = xmlDocument.CreateElement("VerArrRemote");
                verArrRemote.InnerText = "";
                record.AppendChild(verArrRemote);
                root.AppendChild(record);

                xmlDocument.Save(xmlFile);
                //最后，将XML输出显示出来
                Console.Write(xmlDocument.OuterXml);
            }
            catch { }
        }

        /// <summary>
        /// 记录最后一次提醒时间,最后一次提醒版本号
        /// </summary>
        public static void RecordDate(out string dateTime, out string verArrRemote)
        {
            // Creates the record file when it is absent and returns empty strings, which makes
            // IsPrompt return true.
            string xmlFile = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, @"config\Recordconfig.XML");
            string dt_temp = "";
            string verRemote = "";
            XmlReader reader = null;
            try
            {
                //读取xml，获得LastTime
                if (!File.Exists(xmlFile))
                {
                    DigiBook.Dialog.VersionUpdate.CreateRecordDate(xmlFile);
                    dt_temp = "";
                    verRemote = "";
                }
                else
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    //忽略注释
                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.IgnoreComments = true;
                    // The reader is closed explicitly so the file is not held open when
                    // InstallPrompt later saves to it.
                    reader = XmlReader.Create(xmlFile, settings);
                    xmlDocument.Load(reader);
                    XmlNode root = xmlDocument.SelectSingleNode("root");
                    XmlNode record = root.SelectSingleNode("Record");

                    dt_temp = record.SelectSingleNode("DateTime").InnerText;
                    verRemote = record.SelectSingleNode("VerArrRemote").InnerText;
                    reader.Close();

                }
            }
            catch (Exception e)
            {
                // On any error, whatever was read before the failure is returned and the rest
                // stays empty.
                reader?.Close();
                logger.Log(NLog.LogLevel.Error, "记录时间与版本号失败: " + e.Message);
            }
            dateTime = dt_temp;
            verArrRemote = verRemote;
        }

        /// <summary>
        /// Flips the box by hand from a mouse event; a null IsChecked falls into the else branch
        /// and becomes false.
        /// </summary>
        private void Remember_MG_Checked(object sender, MouseButtonEventArgs e)
        {
            if (remember_MG.IsChecked == false)
            {
                remember_MG.IsChecked = true;
            }
            else
            {
                remember_MG.IsChecked = false;
            }
        }

    }
}
