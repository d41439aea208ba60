// Stand-in for the in-house Util library: the unified user service (UUAS) client.
using System;
using System.Configuration;
using Util.Http.Entity;

namespace Util.Http.Interface
{
    public class UuasApi
    {
        /// <summary>
        /// The start parameter of a launch from the partner platform (a licence login).
        /// </summary>
        public static string mmrrtparameter;

        private static string BaseUrl => ConfigurationManager.AppSettings["UuasUrl"];

        private class AppointStatus
        {
            public bool ServiceRunning { get; set; }
            public bool NeedAppoint { get; set; }
        }

        /// <summary>
        /// Whether the signed-in user must book an appointment; serviceRunning tells whether the
        /// appointment service runs.
        /// </summary>
        public bool GetAppointStatus(ref bool serviceRunning, ref string errMsg)
        {
            try
            {
                var reply = ServiceReply<AppointStatus>.Get(null, BaseUrl + "/appointStatus");
                if (reply == null || reply.Code != 200 || reply.Body == null)
                {
                    errMsg = reply?.Message ?? "no reply from the UUAS service";
                    return false;
                }
                serviceRunning = reply.Body.ServiceRunning;
                return reply.Body.NeedAppoint;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The UUAS account (with its token) of the user with this uuid.
        /// </summary>
        public bool GetAccountByUuid(string uuid, ref Account account, ref string errMsg)
        {
            try
            {
                var reply = ServiceReply<Account>.Get("IGNORE_AUTH_HEADER", BaseUrl + "/accounts/" + Uri.EscapeDataString(uuid ?? ""));
                if (reply == null || reply.Code != 200 || reply.Body == null)
                {
                    errMsg = reply?.Message ?? "no reply from the UUAS service";
                    return false;
                }
                account = reply.Body;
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
