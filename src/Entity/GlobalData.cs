using DigiBook.Bussiness;
using DigiBook.LANTEVAN.Entitys;
using System;
using System.Collections.Generic;
using System.IO;

namespace DigiBook.Entity
{
    /// <summary>
    /// Process-wide state of the signed-in session and the local folders.
    /// </summary>
    public static class GlobalData
    {
        /// <summary>
        /// The user signed in through the user-enter service.
        /// </summary>
        public static UserInfo CurrentUser { get; set; }

        /// <summary>
        /// The partner (LANTEVAN) user of this session.
        /// </summary>
        public static UserModel User { get; set; }

        /// <summary>
        /// The token of the UUAS account, sent to the message service.
        /// </summary>
        public static string SecondPhaseToken { get; set; }

        /// <summary>
        /// The saved accounts, most recently used first.
        /// </summary>
        public static List<LoginInfoModel> UserLogs { get; set; } = new List<LoginInfoModel>();

        /// <summary>
        /// Sets the download folder; DigiContext.BookDownloadDir and the book database's folder follow it.
        /// </summary>
        public static void SetBookDownloadPath(string path)
        {
            DigiContext.BookDownloadDir = path;
            Util.DB.DBEngine.DbFolder = DigiContext.BookDownloadDir;
        }

        /// <summary>
        /// The cover cache under the download folder.
        /// </summary>
        public static string BookCacheDir
        {
            get { return Path.Combine(DigiContext.BookDownloadDir, "Cache"); }
        }

        /// <summary>
        /// The signed-in user's folder under the download folder, created when read.
        /// </summary>
        public static string UserBookCacheDir
        {
            get
            {
                string dir = Path.Combine(DigiContext.BookDownloadDir, CurrentUser?.UUID ?? "");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string GetCurrentPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }
    }
}
