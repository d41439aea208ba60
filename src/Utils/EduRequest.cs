/*
 * Sends GET requests to addresses taken from app settings and parses every reply into one Reply
 * shape of code, message and body. Both check-ins go through CheckIn, which adds the uuid as a
 * query value. RefreshEduEndpoint copies techApp and homeWork into BusinessUrl. Get turns an empty
 * reply or an exception into null with errMsg set, so callers first test for null and then read
 * the code.
 */
using DGBusinessContext;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Configuration;
using Util.Http;

namespace DigiBook.Utils
{
    /// <summary>
    /// Check-in of the signed-in user at the edu 1.0 / 2.0 services, and their current addresses.
    /// </summary>
    public static class EduRequest
    {
        private static Logger logger = LogManager.GetLogger("EduRequest");

        /// <summary>
        /// The same reply shape serves both the check-in replies and the endpoint reply.
        /// </summary>
        private class Reply
        {
            [JsonProperty("code")]
            public int Code { get; set; }
            [JsonProperty("message")]
            public string Message { get; set; }
            [JsonProperty("body")]
            public Body Body { get; set; }
        }

        /// <summary>
        /// The check-ins read only Restricted, and the endpoint refresh reads only TechApp and
        /// HomeWork.
        /// </summary>
        private class Body
        {
            [JsonProperty("restricted")]
            public bool Restricted { get; set; }
            [JsonProperty("techApp")]
            public string TechApp { get; set; }
            [JsonProperty("homeWork")]
            public string HomeWork { get; set; }
        }

        /// <summary>
        /// Edu 1.0 check-in; a restricted user gives false with errMsg "CheckInRestricted".
        /// </summary>
        public static bool EduLogin(string uuid, out string errMsg)
        {
            return CheckIn("Edu1CheckInUrl", uuid, out errMsg);
        }

        /// <summary>
        /// Edu 2.0 check-in; a restricted user gives false with errMsg "CheckInRestricted".
        /// </summary>
        public static bool EduLogin_2(string uuid, out string errMsg)
        {
            return CheckIn("Edu2CheckInUrl", uuid, out errMsg);
        }

        /// <summary>
        /// Fetches the current edu 2.0 addresses into BusinessUrl.Edu_2_TechApp / Edu_2_HomeWork.
        /// </summary>
        public static bool RefreshEduEndpoint(out string errMsg)
        {
            // The endpoint address is sent with no query values.
            Reply reply = Get(ConfigurationManager.AppSettings["Edu2EndpointUrl"], out errMsg);
            if (reply == null)
            {
                return false;
            }
            // A missing body counts as failure even with code 200. On any failure the BusinessUrl
            // values keep their old content.
            if (reply.Code != 200 || reply.Body == null)
            {
                errMsg = reply.Message;
                return false;
            }
            BusinessUrl.Edu_2_TechApp = reply.Body.TechApp;
            BusinessUrl.Edu_2_HomeWork = reply.Body.HomeWork;
            return true;
        }

        private static bool CheckIn(string key, string uuid, out string errMsg)
        {
            // The uuid is escaped; for example, "u1" gives "...?uuid=u1". A null uuid is dropped
            // from the query.
            Reply reply = Get(HttpReq.BuildUrl(ConfigurationManager.AppSettings[key], new Dictionary<string, string> { { "uuid", uuid } }), out errMsg);
            if (reply == null)
            {
                return false;
            }
            // Restricted is checked before the code, so a restricted reply gives
            // "CheckInRestricted" whatever its code is.
            if (reply.Body != null && reply.Body.Restricted)
            {
                errMsg = "CheckInRestricted";
                return false;
            }
            if (reply.Code != 200)
            {
                errMsg = reply.Message;
                return false;
            }
            return true;
        }

        private static Reply Get(string url, out string errMsg)
        {
            // On success errMsg stays empty.
            errMsg = "";
            try
            {
                // The status is ignored, so the text of a non-2xx reply is parsed as well. The tag
                // is null, not IGNORE_AUTH_HEADER.
                string text = HttpEngine.Send(null, "GET", url, null, null, null, out int status);
                if (string.IsNullOrEmpty(text))
                {
                    errMsg = "no reply from the edu service";
                    return null;
                }
                // Text that does not deserialize into Reply throws here, and the catch below
                // handles it.
                return JsonConvert.DeserializeObject<Reply>(text);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                errMsg = ex.Message;
                return null;
            }
        }
    }
}
