using DigiBook.Bussiness;
using DigiBook.Entity;
using DigiBook.Utils;
using StandIn.Server;
using Util.Http;
using Util.Http.Entity;
using LoginRequest = DigiBook.Models.UserEnter.Login.Request;
using LoginResponse = DigiBook.Models.UserEnter.Login.Response;

namespace DigiBook.Tests
{
    /// <summary>
    /// The stand-in server, started in-process once for the whole run on App.config's ServerUrl.
    /// Its state lives for the run: each test uses its own seed users or data where it changes them.
    /// </summary>
    public static class ServerEnv
    {
        public static readonly StandInServer Server;

        static ServerEnv()
        {
            Server = StandInServer.Start();
        }

        public static void Init()
        {
            TestEnv.Init();
        }

        /// <summary>
        /// Signs in as the login window does: user-enter login, then the UUAS account by uuid.
        /// </summary>
        public static Account SignIn(string userName, string password)
        {
            Init();
            DigiContext.CurrentUser = null;
            var request = new LoginRequest { NameOrEmailOrPhone = userName, Password = password };
            LoginResponse response = RestManager.CallRest<LoginRequest, LoginResponse>(request, request.RespType);
            var success = response.Body.LoginSuccess;
            GlobalData.CurrentUser = RestManager.User = new UserInfo { UserName = success.UserName, Password = password, UUID = success.Uuid, RealName = success.RealName };
            Account account = null;
            string errMsg = null;
            HttpEngine.UuasApi.GetAccountByUuid(success.Uuid, ref account, ref errMsg);
            DigiContext.CurrentUser = account;
            GlobalData.SecondPhaseToken = account.Token;
            return account;
        }
    }
}
