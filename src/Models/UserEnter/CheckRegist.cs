/*
 * Models for the duplicate check on user name, phone or email. It is a GET query with three string
 * fields, and the response's registCheck object carries a single toMobilePhone string.
 */
namespace DigiBook.Models.UserEnter
{
    /// <summary>
    /// 验证用户手机号，邮箱登录名是否重复
    /// </summary>
    public class CheckRegist
    {    
        /// <summary>
        /// PhoneOrEmail takes either kind of contact in one field, and UseType is sent as a string,
        /// not a number. RespType is excluded from serialization.
        /// </summary>
        public class Request : RequestBase, IPlatformApplication, IMethodGet, IServicePublic, IDataTypeQuery
        {
            /// <summary>
            /// 读乐用户名
            /// </summary>
            [Newtonsoft.Json.JsonProperty("userName")]
            public string UserName { get; set; }
    
            /// <summary>
            /// 手机号，或邮箱
            /// </summary>
            [Newtonsoft.Json.JsonProperty("phoneOrEmail")]
            public string PhoneOrEmail { get; set; }
    
            /// <summary>
            /// 用户类型 1:注册 2:重置密码
            /// </summary>
            [Newtonsoft.Json.JsonProperty("useType")]
            public string UseType { get; set; }

            /// <summary>
            /// 获取响应的类型
            /// </summary>
            [Newtonsoft.Json.JsonIgnore]
            public Response RespType { get; set; }
    
            /// <summary>
            /// Path under v1/userEnter, with the literal "{{host}}" prefix.
            /// </summary>
            internal override string Url => "{{host}}/v1/userEnter/checkRegist";
        }    

        public class Response : ResponseBase<Response.RespBody>
        { 
            public class RespBody
            {
                /// <summary>
                /// Null when the body has no "registCheck" key.
                /// </summary>
                [Newtonsoft.Json.JsonProperty("registCheck")]
                public RegistCheck RegistCheck { get; set; }
            }    
            public class RegistCheck
            {
                /// <summary>
                /// 校验手机号
                /// </summary>
                [Newtonsoft.Json.JsonProperty("toMobilePhone")]
                public string ToMobilePhone { get; set; }
            }
        }
    }

}
