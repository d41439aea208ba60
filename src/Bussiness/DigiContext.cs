/*
 * Holds process-wide static state: the signed-in account, a lazily created book dictionary and the
 * book download directory. The static constructor installs ReadyToRequest and ReadyToResponse as
 * HttpEngine's hooks, so they take effect on the first access to any DigiContext member. The
 * request hook stamps an agent header and, depending on the tag, a token taken from CurrentUser.
 * The response hook turns the AUTHFAILED and RESTRICTED tags into DigiNotifier notifications.
 */
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows.Media;
using Util;
using Util.DB.Entity;
using Util.Http;
using Util.Http.Entity;

namespace DigiBook.Bussiness
{
    public class DigiContext
    {
        public static Account CurrentUser { set; get; }
        private static Dictionary<string, Book> myBookDic = null;
        public static Dictionary<string, Book> MyBookDic
        {
            get
            {
                // Created on first read, so callers never see null.
                if (myBookDic == null)
                {
                    myBookDic = new Dictionary<string, Book>();
                }
                return myBookDic;
            }
        }

        private static string bookDownloadDir = "";
        //获取图书下载目录
        public static string BookDownloadDir
        {
            get { return bookDownloadDir; }
            set  // 要尝试创建目录，所以用set
            {
                // Null is treated as empty, and an empty path skips directory creation.
                string path = value ?? "";
                // 目录不存在，尝试创建目录
                if (!string.IsNullOrEmpty(path) && !System.IO.Directory.Exists(path))
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(path);
                    }
                    catch
                    {
                        // If creation fails, the directory falls back to empty instead of throwing
                        // to the caller.
                        path = "";
                    }
                }
                // Example: C:\Books\ is stored as C:/Books.
                path = path.Replace('\\', '/').TrimEnd('/');   //统一目录样式
                bookDownloadDir = path;
            }
        }

        #region 资源

        public static FontFamily DgFont
        {
            get
            {
                return System.Windows.Application.Current.Resources["DgFont"] as FontFamily;
            }
        }
        #endregion

        #region Http相关方法
        static Logger logger = null;
        static DigiContext()
        {
            logger = LogManager.GetLogger(typeof(DigiContext).FullName);
            HttpEngine.ReadyToRequest = ReadyToRequest;
            HttpEngine.ReadyToResponse = ReadyToResponse;
        }
       
        public static bool ReadyToRequest(string tag, HttpWebRequest request)
        {
            // The agent header is added only when it is absent or empty. Removing it first drops
            // an empty header, so Add does not leave two values.
            if (string.IsNullOrEmpty(request.Headers["Analyse-Agent"]))
            {
                request.Headers.Remove("Analyse-Agent");
                request.Headers.Add("Analyse-Agent", JsonConvert.SerializeObject(SystemHelper.Agent));
            }
            // An empty tag counts as requiring auth. Without a signed-in user the hook returns
            // false and no token is added.
            if (string.IsNullOrEmpty(tag) || tag == "REQUIRE_AUTH_HEADER")
            {
                if (CurrentUser == null)
                {
                    logger.Error("the current user of digicontext is null");
                    return false;
                }
                request.Headers.Add("token", CurrentUser.Token);
                return true;
            }
            else if (tag == "IGNORE_AUTH_HEADER")
            {
                return true;
            }
            // Any other tag also passes without a token.
            return true;
        }
        public static bool ReadyToResponse(string tag, HttpWebResponse response)
        {
            // These tags only raise notifications, and the hook returns true in every case.
            if (tag == "AUTHFAILED")
            {
                DigiNotifier.Notify(DigiNotifyTags.ReLogin, null);
            }
            else if (tag == "RESTRICTED")
            {
                DigiNotifier.Notify(DigiNotifyTags.Restricted, null);
            }
            return true;
        }
        #endregion


    }
}
