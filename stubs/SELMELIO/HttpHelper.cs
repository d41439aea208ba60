// Stand-in for the partner's SELMELIO.LantevanDtp.Common library: a form POST.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace SELMELIO.LantevanDtp.Common
{
    public static class HttpHelper
    {
        /// <summary>
        /// POSTs data as an url-encoded form and returns the reply's text (also of a non-2xx
        /// reply), or null when no reply came.
        /// </summary>
        public static string HttpPost(string url, Dictionary<string, string> data, int timeoutMs)
        {
            string form = string.Join("&", (data ?? new Dictionary<string, string>()).Select(p => WebUtility.UrlEncode(p.Key) + "=" + WebUtility.UrlEncode(p.Value)));
            byte[] body = Encoding.UTF8.GetBytes(form);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.Timeout = timeoutMs;
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = body.Length;
            HttpWebResponse response;
            try
            {
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                response = (HttpWebResponse)ex.Response;
            }
            catch (WebException)
            {
                return null;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
