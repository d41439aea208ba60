using DigiBook.Entity;
using DigiBook.Entity.Msg;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using Util.Http;

namespace DigiBook.Utils
{
    /// <summary>
    /// The message service of the signed-in user; its token (GlobalData.SecondPhaseToken) goes in
    /// the header set by InitHeaders. Types (attributions): 0 notices, 1 teaching, 2 interaction.
    /// </summary>
    public static class MsgReq
    {
        private static Dictionary<string, string> headers = new Dictionary<string, string>();
        private static Action<Exception> onError;

        private static string BaseUrl => ConfigurationManager.AppSettings["MsgUrl"];

        /// <summary>
        /// Takes the current token for the following requests; onError gets their exceptions.
        /// </summary>
        public static void InitHeaders(Action<Exception> onError)
        {
            MsgReq.onError = onError;
            headers = new Dictionary<string, string>
            {
                { "token", GlobalData.SecondPhaseToken ?? "" }
            };
        }

        /// <summary>
        /// Unread counts per type; attribution "" counts every type.
        /// </summary>
        public static NoticeUnread FetchNoticeUnreadCount(string attribution)
        {
            return Send<NoticeUnread>("GET", "/notices/unread", new Dictionary<string, string> { { "attribution", attribution } });
        }

        /// <summary>
        /// One page (from 1) of the notices of a type, newest first.
        /// </summary>
        public static NoticeList ListNotices(string attribution, int page, int pageSize)
        {
            return Send<NoticeList>("GET", "/notices", new Dictionary<string, string>
            {
                { "attribution", attribution },
                { "page", page.ToString() },
                { "limit", pageSize.ToString() }
            });
        }

        /// <summary>
        /// Marks one notice read, or every notice of the type when id is null.
        /// </summary>
        public static ReadResp ReadNotice(string id, string type)
        {
            return Send<ReadResp>("POST", "/notices/read", new Dictionary<string, string> { { "id", id }, { "type", type } });
        }

        /// <summary>
        /// Deletes one notice, or every notice of the type when id is null.
        /// </summary>
        public static DeleteResp DeleteNotice(string id, string type)
        {
            return Send<DeleteResp>("POST", "/notices/delete", new Dictionary<string, string> { { "id", id }, { "type", type } });
        }

        private static T Send<T>(string method, string path, Dictionary<string, string> query) where T : class
        {
            try
            {
                string text = HttpEngine.Send("IGNORE_AUTH_HEADER", method, HttpReq.BuildUrl(BaseUrl + path, query), headers, null, null, out int status);
                return string.IsNullOrEmpty(text) ? null : JsonConvert.DeserializeObject<T>(text);
            }
            catch (Exception ex)
            {
                onError?.Invoke(ex);
                return null;
            }
        }
    }
}
