/*
 * Models for logging in with a license string: a GET query with one "liscence" key against the v2
 * userEnter path, answered by a loginSuccess object with real name, user name and uuid.
 */
namespace DigiBook.Models.UserEnter
{
/// <summary>
/// 许可证登录
/// </summary>
    internal class LiscenceLogin
    {
        /// <summary>
        /// Empty public constructor. The outer class is internal, so these nested types are
        /// reachable only inside the assembly.
        /// </summary>
        public LiscenceLogin() { }

        public class Request : RequestBase, IPlatformApplication, IMethodGet, IServicePublic, IDataTypeQuery
        {
            /// <summary>
            /// 许可证
            /// </summary>
            [Newtonsoft.Json.JsonProperty("liscence")]
            public string Liscence { get; set; }

            /// <summary>
            /// 获取响应的类型
            /// </summary>
            [Newtonsoft.Json.JsonIgnore]
            public Response RespType { get; set; }

            /// <summary>
            /// Path is v2, while Login uses v1 for the same loginSuccess shape.
            /// </summary>
            internal override string Url => "{{host}}/v2/userEnter";
        }

        public class Response : ResponseBase<Response.RespBody>
        {
            public class RespBody
            {
                [Newtonsoft.Json.JsonProperty("loginSuccess")]
                public LoginSuccess LoginSuccess { get; set; }
            }

            /// <summary>
            /// Same three fields and keys as Login.Response.LoginSuccess, but a separate type.
            /// </summary>
            public class LoginSuccess
            {
                /// <summary>
                /// 真实姓名
                /// </summary>
                [Newtonsoft.Json.JsonProperty("realName")]
                public string RealName { get; set; }

                /// <summary>
                /// 用户名
                /// </summary>
                [Newtonsoft.Json.JsonProperty("userName")]
                public string UserName { get; set; }

                /// <summary>
                /// uuid
                /// </summary>
                [Newtonsoft.Json.JsonProperty("uuid")]
                public string Uuid { get; set; }
            }
        }
    }
}
