/*
 * Calls BusinessUrl.SdkServerLogin in two ways. GetLoginResult posts a form to check credentials.
 * GetNewLoginResult sends a GET with the client id and user id and returns the SDK login data. A
 * null response text gives a null result, and the JSON is read through JsonUtils.
 */
using DigiBook.LANTEVAN.Entitys;
using System;
using System.Collections.Generic;

namespace DigiBook.LANTEVAN.Utils
{
    class HttpUtils
    {
        public static string Post(string url, Dictionary<string, string> dict)
        {
            return SELMELIO.LantevanDtp.Common.HttpHelper.HttpPost(url, dict, 5 * 60 * 1000);
        }

        public static ResultModel GetLoginResult(Dictionary<string, string> dict)
        {
            var str = Post(DGBusinessContext.BusinessUrl.SdkServerLogin, dict);
            if (str == null)
            {
                return null;
            }

            ResultModel resultModel = JsonUtils.Deserialize<ResultModel>(str);
            if (resultModel?.LoginData == null)
            {
                return resultModel;
            }
            // The dictionary must hold "username" and "password" keys, or the indexer throws.
            // Their values are copied onto LoginData because those properties are JsonIgnore and
            // never come from the reply.
            resultModel.LoginData.UserName = dict["username"];
            resultModel.LoginData.Password = dict["password"];
            return resultModel;
        }

        public static SDKLoginResult GetNewLoginResult(string userName)
        {
            var str = DigiBook.Utils.HttpReq.GetRequest(DGBusinessContext.BusinessUrl.SdkServerLogin, null, new Dictionary<string, string>()
            {
                {"client_id", Constants.Constant.CLIENT_ID},
                {"user_id", userName},
            }, false);
            if (str == null)
            {
                return null;
            }

            SDKLoginResult sdkLoginResult = JsonUtils.Deserialize<SDKLoginResult>(str);
            if (sdkLoginResult?.DataMap != null && !string.IsNullOrEmpty(sdkLoginResult.DataMap.SCreateTime))
            {
                try
                {
                    // Ticket becomes the creation time in milliseconds, parsed with the current
                    // culture. Parse errors are swallowed and leave Ticket null.
                    sdkLoginResult.DataMap.Ticket = DateTime.Parse(sdkLoginResult.DataMap.SCreateTime).TimeStamp().ToString();
                }catch { }
            }
            return sdkLoginResult;
        }
    }
}
