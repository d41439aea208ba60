using NLog;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Util.Http;

namespace DigiBook.Utils
{
    /// <summary>
    /// Plain GET requests of the program (partner service, album chapters).
    /// </summary>
    public static class HttpReq
    {
        private static Logger logger = LogManager.GetLogger("HttpReq");

        /// <summary>
        /// GETs url with query appended and returns the reply's text (also of a non-2xx reply), or
        /// null when no reply came. withToken sends the signed-in user's token.
        /// </summary>
        public static string GetRequest(string url, Dictionary<string, string> headers, Dictionary<string, string> query, bool withToken)
        {
            try
            {
                return HttpEngine.Send(withToken ? null : "IGNORE_AUTH_HEADER", "GET", BuildUrl(url, query), headers, null, null, out int status);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// The album chapters of a book as the partner service's JSON text (AlbumChapterResp).
        /// </summary>
        public static string FetchAlbumChapter(string bookId)
        {
            return GetRequest(ConfigurationManager.AppSettings["AlbumChapterUrl"], null, new Dictionary<string, string>
            {
                { "bookId", bookId }
            }, false);
        }

        /// <summary>
        /// url with the query's pairs appended, escaped; pairs with a null value are left out.
        /// </summary>
        internal static string BuildUrl(string url, Dictionary<string, string> query)
        {
            var pairs = (query ?? new Dictionary<string, string>()).Where(p => p.Value != null).ToList();
            if (pairs.Count == 0)
            {
                return url;
            }
            return url + (url.Contains("?") ? "&" : "?") + string.Join("&", pairs.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
        }
    }
}
