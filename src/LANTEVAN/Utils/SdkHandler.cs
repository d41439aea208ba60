/*
 * Logs into the partner SDK with the code and user id that LANTEVANHandler stored in
 * GlobalData.User, and records success in a static flag. login returns -1 when that data is
 * missing, -99 on an exception, and otherwise the SDK's own result, where 0 means success.
 */
using DigiBook.Entity;
using NLog;
using lantevan.sdk.sdkContext;
using System;

namespace DigiBook.LANTEVAN.Utils
{
    class SdkHandler
    {
        static Logger logger = LogManager.GetLogger(typeof(SdkHandler).FullName);
        static bool is_login = false;

        public static bool IsLogin()
        {
            return is_login;
        }
        public static int login()
        {
            try
            {
                // Ticket must be present even though only Code and UserId are passed. It is null
                // when the creation time failed to parse.
                if (GlobalData.User == null || string.IsNullOrEmpty(GlobalData.User.Code) || string.IsNullOrEmpty(GlobalData.User.Ticket))
                {
                    logger.Log(LogLevel.Debug, "合作方调用用户数据异常");
                    return -1;
                }
                logger.Log(LogLevel.Debug, "开始调用合作方SDK登录接口");
                int res = SDKContext.Instance.Login(GlobalData.User.Code, GlobalData.User.UserId);
                if (res == 0)
                {
                    logger.Log(LogLevel.Debug, "合作方登录成功！");
                    is_login = true;
                }
                else
                {
                    logger.Log(LogLevel.Debug, "合作方登录失败代码:" + res);
                }
                return res;
            }
            catch (Exception ex)
            {
                logger.Error("合作方登陆失败=》");
                logger.Error(ex);

                return -99;
            }
        }
        public static void logout()
        {
            is_login = false;
            SDKContext.Instance.Logout();
        }
    }
}
