// Stand-in for the in-house Util library: the auth service client.
using System;
using System.Configuration;

namespace Util.Http.Interface
{
    public class AuthApi
    {
        private class LoginCode
        {
            public string Code { get; set; }
        }

        /// <summary>
        /// A login code of the teacher-training site for the user with this uuid.
        /// </summary>
        public bool QueryQSLoginCode(string uuid, ref string token, ref string errMsg)
        {
            try
            {
                string url = ConfigurationManager.AppSettings["AuthUrl"] + "/qsLoginCode?uuid=" + Uri.EscapeDataString(uuid ?? "");
                var reply = ServiceReply<LoginCode>.Get(null, url);
                if (reply == null || reply.Code != 200 || string.IsNullOrEmpty(reply.Body?.Code))
                {
                    errMsg = reply?.Message ?? "no reply from the auth service";
                    return false;
                }
                token = reply.Body.Code;
                return true;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }
        }
    }
}
