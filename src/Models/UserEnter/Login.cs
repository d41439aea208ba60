/*
 * Models for user login: a GET query with one combined name-or-email-or-phone field and a password
 * against the v1 userEnter path, answered by a loginSuccess object holding real name, user name
 * and uuid. The class is internal, which limits its nested public types to the assembly.
 */
namespace DigiBook.Models.UserEnter
{
    /// <summary>
    /// 用户登录
    /// </summary>
    internal class Login
    {    
        /// <summary>
        /// NameOrEmailOrPhone is one field for all three identifiers, and RespType is not
        /// serialized.
        /// </summary>
        public class Request : RequestBase, IPlatformApplication, IMethodGet, IServicePublic, IDataTypeQuery
        {
            /// <summary>
            /// 用户名或者邮箱或手机号
            /// </summary>
            [Newtonsoft.Json.JsonProperty("nameOrEmailOrPhone")]
            public string NameOrEmailOrPhone { get; set; }
    
            /// <summary>
            /// 用户密码
            /// </summary>
            [Newtonsoft.Json.JsonProperty("password")]
            public string Password { get; set; }

            /// <summary>
            /// 获取响应的类型
            /// </summary>
            [Newtonsoft.Json.JsonIgnore]
            public Response RespType { get; set; }
    
            internal override string Url => "{{host}}/v1/userEnter";
        }    

        public class Response : ResponseBase<Response.RespBody>
        { 
            public class RespBody
            {
                /// <summary>
                /// Null when "loginSuccess" is absent, for example when the reply carries only the
                /// error fields from ResponseBase.
                /// </summary>
                [Newtonsoft.Json.JsonProperty("loginSuccess")]
                public LoginSuccess LoginSuccess { get; set; }
            }    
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
