/*
 * Tag-based publish/subscribe. DigiNotifyTags names the tags, and DigiNotifier keeps one static
 * dictionary holding a list of listener delegates per tag. Register and UnRegister edit those
 * lists, and Notify wraps the tag and data in DigiNotifyArgs and calls each listener synchronously
 * on the caller's thread. All three lock the same dictionary, so listeners run while that lock is
 * held.
 */
using System.Collections.Generic;

namespace DigiBook.Bussiness
{
    public class DigiNotifyTags
    {
        public const string DownloadBookDialogShow = "book_download_dialog_show";
        public const string DownloadBookStart = "download_book_start";
        public const string ExportBookDialogShow = "export_book_dialog_show";
        public const string ImportBookDialogShow = "import_book_dialog_show";
        public const string ReLogin = "reLogin";     //重新登录
        public const string DownloadBuryBookStart = "download_book_burydata_start";
        public const string UploadFeedbackLogsStart = "upload_logs_start";
        public const string Restricted = "restricted";
        public const string RecordOnlineStart = "record_online_start";  //记录在线时长开启
        public const string RecordOnlineEnd = "record_online_end";  //记录在线时长结束

    }
    public class DigiNotifier
    {
        //下面的字典的成员，KEY 表示 TAG，VALUE 是侦听该tag的委托列表
        static Dictionary<string, List<DigiNotifyDelegate>> notifyDeleDic = new Dictionary<string, List<DigiNotifyDelegate>>();

        public static void Register(string tag, DigiNotifyDelegate dele)
        {
            lock (notifyDeleDic)
            {
                // Duplicates are detected by delegate equality, so the same method on the same
                // target is listed once per tag. A null tag makes the dictionary throw.
                if (notifyDeleDic.ContainsKey(tag))
                {
                    foreach (var item in notifyDeleDic[tag])
                    {
                        if (item == dele)
                        {
                            return;
                        }
                    }
                    notifyDeleDic[tag].Add(dele);
                }
                else
                {
                    notifyDeleDic[tag] = new List<DigiNotifyDelegate>() { dele };
                }
            }
        }
        public static void UnRegister(string tag, DigiNotifyDelegate dele)
        {
            lock (notifyDeleDic)
            {
                if (notifyDeleDic.ContainsKey(tag))
                {
                    // Removes the first matching delegate. An unknown tag or an unregistered
                    // delegate is ignored, and an emptied list stays in the dictionary.
                    notifyDeleDic[tag].Remove(dele);
                }
            }
        }
        public static void Notify(string tag, object data)
        {
            var args = new DigiNotifyArgs()
            {
                Data = data,
                Tag = tag
            };
            lock (notifyDeleDic)
            {
                if (notifyDeleDic.ContainsKey(tag) && notifyDeleDic[tag] != null)
                {
                    // The lock is reentrant, so a listener may call Register on this thread.
                    // However, adding to or removing from this same tag's list during the loop
                    // makes the enumeration throw.
                    foreach (var item in notifyDeleDic[tag])
                    {
                        if (item != null)
                        {
                            item(args);
                        }
                    }
                }
            }
        }
    }
    public class DigiNotifyArgs
    {
        public string Tag { set; get; }
        public object Data { set; get; }
    }
}
