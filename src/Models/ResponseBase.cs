/*
 * Base for the response models, filled by Newtonsoft.Json from the keys message, error,
 * error_description, timestamp, body and code. The code key lands in a private field that starts
 * at -1. While that field is still -1, the Code getter derives a status from Error and stores it.
 */
namespace DigiBook.Models
{
    /// <summary>
    /// 响应结果基类，只能被继承
    /// </summary>
    /// <typeparam name="TBody">主体模型类</typeparam>
    public abstract class ResponseBase<TBody>
    {
        /// <summary>
        /// 获取或设置消息
        /// </summary>
        [Newtonsoft.Json.JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// 获取或设置响应状态码
        /// </summary>
        public int Code
        {
            get
            {
                // For example, with no code in the JSON and an Error of "invalid_token" the result
                // is 500, and with a null or empty Error it is 200. After the first read the value
                // is fixed, so a later change to Error does not alter it.
                if (code == -1)
                {
                    if (string.IsNullOrEmpty(this.Error))
                    {
                        this.code = 200;
                    }
                    else
                    {
                        this.code = 500;
                    }
                }

                return code;
            }
            set { code = value; }
        }

        /// <summary>
        /// 获取错误消息
        /// </summary>
        [Newtonsoft.Json.JsonProperty("error")]
        public string Error { get; set; }

        /// <summary>
        /// 获取错误的详细信息
        /// </summary>
        [Newtonsoft.Json.JsonProperty("error_description")]
        public string ErrorDescription { get; set; }

        /// <summary>
        /// 获取时间戳
        /// </summary>
        [Newtonsoft.Json.JsonProperty("timestamp")]
        public string Timestamp { get; set; }

        /// <summary>
        /// 获取主要的响应结果
        /// </summary>
        [Newtonsoft.Json.JsonProperty("body")]
        public TBody Body { get; set; }

        [Newtonsoft.Json.JsonProperty("code")]
        private int code = -1;
    }
}
