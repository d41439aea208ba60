/*
 * Signs a user in with the partner service and reports whether a book page is available offline.
 * Login first checks the credentials with HttpUtils.GetLoginResult, then fetches SDK data with
 * GetNewLoginResult and stores it in GlobalData.User for SdkHandler.login. LoginByProvincePId
 * skips the credential check. ChapterExist finds the chapter that covers a page and checks for its
 * downloaded .ygb file.
 */
using DigiBook.Entity;
using DigiBook.LANTEVAN.Entitys;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;

namespace DigiBook.LANTEVAN.Utils
{
    /// <summary>
    /// 合作方处理类
    /// </summary>
    class LANTEVANHandler
    {
        public static Logger logger = LogManager.GetLogger("LANTEVANHandler");
        /// <summary>
        /// Set to true by either login method and not cleared anywhere in this class.
        /// </summary>
        static bool is_login = false;

        public static bool IsLogin()
        {
            return is_login;
        }
        public static bool Login(string name, string password)
        {
            if (name == null || password == null)
                return false;
            try
            {
                var check = HttpUtils.GetLoginResult(new Dictionary<string, string>() { { "username", name }, { "password", password } });
                // A missing reply, or a reply without LoginData, returns false.
                if (check?.LoginData == null)
                    return false;
                var result = HttpUtils.GetNewLoginResult(name);
                if (result != null && result.DataMap != null)
                {
                    is_login = true;
                    // Code takes the authorize code and Ticket takes the creation timestamp;
                    // SdkHandler.login requires both.
                    GlobalData.User = new UserModel()
                    {
                        UserId = result.DataMap.UserId,
                        Ticket = result.DataMap.Ticket,
                        Code = result.DataMap.AuthorizeCode,
                        UserName = name,
                        Password = password,
                    };
                    return true;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
            return false;
        }

        public static bool LoginByProvincePId(string personId)
        {
            // A null or empty id returns false without any network call.
            if (string.IsNullOrEmpty(personId))
            {
                return false;
            }
            try
            {
                var result = HttpUtils.GetNewLoginResult(personId);
                if (result != null && result.DataMap != null)
                {
                    logger.Log(LogLevel.Debug, "获取合作方登录信息成功！");
                    is_login = true;
                    // UserName is set to the returned user id, because no name is supplied on this
                    // path.
                    GlobalData.User = new UserModel()
                    {
                        UserId = result.DataMap.UserId,
                        Ticket = result.DataMap.Ticket,
                        Code = result.DataMap.AuthorizeCode,
                        UserName = result.DataMap.UserId,
                        Password = "123456",
                    };
                    return true;
                }
                else
                {
                    logger.Log(LogLevel.Debug, "获取合作方登录信息失败！" + result);
                }

            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
            return false;
        }


        public static bool ChapterExist(BookStoreItem book, int page)
        {
            // A new helper is built on each call, but the chapter cache it consults is static and
            // shared.
            BookChapterHelper helper = new BookChapterHelper(book.Uuid, book.Version);
            return helper.Exist(page);
        }

        class BookChapterHelper
        {
            /// <summary>
            /// Keyed by book id only, so two versions of one book share an entry. The first helper
            /// constructed creates it.
            /// </summary>
            static System.Collections.Generic.Dictionary<string, AlbumChapter[]> ChapterInfosCache;
            string filePath = "";

            public BookChapterHelper(string BookId, string Version)
            {
                this.BookId = BookId;
                this.Version = Version;
                if (ChapterInfosCache == null)
                {
                    ChapterInfosCache = new System.Collections.Generic.Dictionary<string, AlbumChapter[]>();
                }
            }

            public string BookId
            {
                get;
                set;
            }
            public string Version
            {
                get;
                set;
            }

            /// <summary>
            /// Scans the chapters in order with inclusive bounds. With chapters covering pages 1–10
            /// and 11–20, page 10 matches only the first. Returns true at the first covering
            /// chapter whose file exists, and false when the list cannot be loaded.
            /// </summary>
            public bool Exist(int Page)
            {
                AlbumChapter[] pAlbumChapterArray = GetChapterInfos();
                if (pAlbumChapterArray != null)
                {
                    for (int i = 0; i < pAlbumChapterArray.Length; i++)
                    {
                        if (pAlbumChapterArray[i].StartPage <= Page && pAlbumChapterArray[i].EndPage >= Page)
                        {
                            if (IsExist(pAlbumChapterArray[i].Id))
                                return true;
                        }
                    }
                }
                return false;
            }
            bool IsExist(string uuid)
            {
                // The folder UserBookCacheDir/BookId/Version is built once per helper and reused
                // for later chapters.
                if (filePath == "")
                {
                    filePath = Path.Combine(GlobalData.UserBookCacheDir, BookId, Version);
                }
                if (System.IO.File.Exists(Path.Combine(filePath, uuid + ".ygb")))
                {
                    return true;
                }

                return false;
            }
            AlbumChapter[] GetChapterInfos()
            {
                AlbumChapter[] pChapterInfores = null;
                if (ChapterInfosCache.ContainsKey(BookId))
                {
                    pChapterInfores = ChapterInfosCache[BookId];
                }
                // An empty cached array counts as missing, so the list is fetched again.
                if (pChapterInfores == null || pChapterInfores.Length == 0)
                {
                    AlbumChapterResp pAlbumChapterResp = Newtonsoft.Json.JsonConvert.DeserializeObject<AlbumChapterResp>(DigiBook.Utils.HttpReq.FetchAlbumChapter(BookId));
                    // Only code 200 with at least one chapter is accepted. Anything else returns
                    // null, which Exist treats as not found.
                    if (pAlbumChapterResp == null || pAlbumChapterResp.Code != 200)
                        return null;
                    else if (pAlbumChapterResp.Body == null || pAlbumChapterResp.Body.AlbumChapters == null || pAlbumChapterResp.Body.AlbumChapters.Length == 0)
                        return null;
                    pChapterInfores = pAlbumChapterResp.Body.AlbumChapters;
                }
                return pChapterInfores;
            }
        }
    }
}
