using Newtonsoft.Json;

namespace DigiBook.LANTEVAN.Entitys
{
    /// <summary>
    /// Reply to the credential check. Login treats a non-null LoginData as accepted credentials.
    /// </summary>
    class ResultModel
    {
        /// <summary>
        /// 返回错误信息
        /// </summary>
        [JsonProperty("msg")]
        public string Message { get; set; }

        /// <summary>
        /// 返回ioscode    验证状态
        /// </summary>
        [JsonProperty("state")]
        public string State { get; set; }

        /// <summary>
        /// 登录返回的POST数据
        /// </summary>
        [JsonProperty("result")]
        public UserModel LoginData { get; set; }
    }
}
