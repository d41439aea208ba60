/*
 * Keeps the saved login list GlobalData.UserLogs in step with Users/log.log under the program's
 * current path. The file is Base64 text of a JSON array of LoginInfoModel, with UserName, Password
 * and Token each AES-encoded using the SecurContext key and IV. Load reads the file into the list.
 * Update moves or adds the signed-in account and then calls Save, and Delete removes an entry and
 * then saves. Each method logs and swallows its exceptions.
 */
using DGBusinessContext;
using DigiBook.Bussiness;
using DigiBook.Entity;
using DigiBook.Utils;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;

namespace DigiBook.LANTEVAN.Utils
{
    class AccountUtils
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger("BookQueue");
        public static void Load()
        {
            try
            {
                string pUserFilePath = Path.Combine(GlobalData.GetCurrentPath(), "Users", "log.log");
                // When there is no file, the current list is left untouched.
                if (!File.Exists(pUserFilePath)) return;
                string pUsersJson = Base64.DecodeBase64(File.ReadAllText(pUserFilePath));
                var pUsers = JsonUtils.Deserialize<Entity.LoginInfoModel[]>(pUsersJson);
                // The old list is emptied in place before any entries are decoded. If the file
                // holds no entries, GlobalData.UserLogs stays an empty list, or null, instead of
                // being replaced.
                if (GlobalData.UserLogs != null)
                    GlobalData.UserLogs.Clear();
                if (pUsers != null && pUsers.Length > 0)
                {
                    List<Entity.LoginInfoModel> list = new List<Entity.LoginInfoModel>();
                    foreach (var item in pUsers)
                    {
                        item.UserName = Util.Encryption.DecodeAES(item.UserName, SecurContext.GetAccAesKey(), SecurContext.GetAccAesIV());
                        item.Password = Util.Encryption.DecodeAES(item.Password, SecurContext.GetAccAesKey(), SecurContext.GetAccAesIV());
                        item.Token = Util.Encryption.DecodeAES(item.Token, SecurContext.GetAccAesKey(), SecurContext.GetAccAesIV());
                        // Entries whose decoded user name is empty are dropped.
                        if (item.UserName != "")
                        {
                            list.Add(item);
                        }
                    }
                    GlobalData.UserLogs = list;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// 更新账号密码
        /// </summary>
        /// <param name="userName">用户名</param>
        /// <param name="Password">密码</param>
        public static void Update(string userName, string Password, string Token)
        {
            try
            {
                if (string.IsNullOrEmpty(userName))
                {
                    return;
                }

                if (GlobalData.UserLogs != null && GlobalData.UserLogs.Count > 0)
                {
                    // Clears the password of every stored account before the current one is set.
                    // As a result, at most the account just updated keeps a password when the list
                    // is saved.
                    GlobalData.UserLogs.ForEach((info) => { info.Password = ""; });
                    var current = GlobalData.UserLogs.Find((user) => user.UserName == userName);
                    if (current != null)
                    {
                        if (GlobalData.UserLogs.Count > 1)
                        {
                            int index = GlobalData.UserLogs.FindIndex((user) => user.UserName == userName);
                            // Swaps the found account into slot 0. With [A, B, C] and C updated,
                            // index is 2 and the list becomes [C, B, A]. Save later sorts the list
                            // with LoginInfoModel's own ordering, so the saved order depends on
                            // that comparison.
                            if (index > 0)
                            {
                                Entity.LoginInfoModel model1 = GlobalData.UserLogs[0];
                                Entity.LoginInfoModel model2 = GlobalData.UserLogs[index];
                                GlobalData.UserLogs[index] = model1;
                                GlobalData.UserLogs[0] = model2;
                            }
                        }
                        current.UpdateTime();
                        current.Token = Token;
                        current.Password = Password;
                        // Marks the user as returning; the two add branches below mark a first
                        // login instead.
                        DigiContext.CurrentUser.IsNewLogin = false;
                    }
                    else
                    {
                        GlobalData.UserLogs.Add(new LoginInfoModel(userName, Password, Token));
                        DigiContext.CurrentUser.IsNewLogin = true;
                    }
                }
                else
                {
                    GlobalData.UserLogs = new List<Entity.LoginInfoModel>();
                    GlobalData.UserLogs.Add(new LoginInfoModel(userName, Password, Token));
                    DigiContext.CurrentUser.IsNewLogin = true;
                }
                Save();
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// 保存密码
        /// </summary>
        public static void Save()
        {
            try
            {
                string pUserFilePath = Path.Combine(GlobalData.GetCurrentPath(), "Users", "log.log");
                // Sorts the list in place, then encodes a JSON round-trip copy, so the in-memory
                // entries keep their plain values. A null UserLogs throws here and is only logged,
                // so nothing is written.
                Entity.LoginInfoModel[] logItemArray = new Entity.LoginInfoModel[GlobalData.UserLogs.Count];
                GlobalData.UserLogs.Sort();
                JsonUtils.Clone(GlobalData.UserLogs).CopyTo(logItemArray);
                foreach (var item in logItemArray)
                {
                    item.UserName = Util.Encryption.EncodeAES(item.UserName, SecurContext.GetAccAesKey(), SecurContext.GetAccAesIV());
                    item.Password = Util.Encryption.EncodeAES(item.Password, SecurContext.GetAccAesKey(), SecurContext.GetAccAesIV());
                    item.Token = Util.Encryption.EncodeAES(item.Token, SecurContext.GetAccAesKey(), SecurContext.GetAccAesIV());
                }
                string pAccountJson = JsonUtils.Serialize(logItemArray);
                // An existing file implies that its folder exists, so the directory check runs
                // only when there is no file to delete.
                if (File.Exists(pUserFilePath))
                    File.Delete(pUserFilePath);
                else if (!Directory.Exists(GetFileDir(pUserFilePath)))
                    Directory.CreateDirectory(GetFileDir(pUserFilePath));
                File.WriteAllText(pUserFilePath, Base64.EncodeBase64(pAccountJson));
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        public static void Delete(Entity.LoginInfoModel user)
        {
            try
            {
                // List.Remove matches the entry by its Equals. The file is rewritten even when
                // nothing matched.
                GlobalData.UserLogs.Remove(user);
                Save();
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }
        /// <summary>
        /// Returns the text before the last platform separator. On Windows, x\Users\log.log gives
        /// x\Users; a path with no separator comes back unchanged, and null gives null.
        /// </summary>
        public static string GetFileDir(string path)
        {
            if (path == null)
            {
                return null;
            }
            int lastIndex = path.LastIndexOf(Path.DirectorySeparatorChar);
            if (lastIndex < 0)
            {
                return path;
            }
            return path.Remove(lastIndex);
        }
    }
}
