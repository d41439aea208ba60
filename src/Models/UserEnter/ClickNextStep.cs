/*
 * Models for the next-step verification: a POST with a form body of use type, phone or email, user
 * name, auth code, new password, real name and uuid, answered with a single string.
 */
namespace DigiBook.Models.UserEnter
{
    /// <summary>
    /// 点击下一步进行验证
    /// </summary>
    public class ClickNextStep
    {    
        /// <summary>
        /// Every property is a string and all seven are serialized; the RealName and Uuid summaries
        /// tie them to the register case. RespType is left out by JsonIgnore.
        /// </summary>
        public class Request : RequestBase, IPlatformApplication, IMethodPost, IServicePublic, IDataTypeBodyForm
        {
            /// <summary>
            /// 用户类型 1:注册  2:重置密码
            /// </summary>
            [Newtonsoft.Json.JsonProperty("userType")]
            public string UserType { get; set; }
    
            /// <summary>
            /// 校验手机号或邮箱
            /// </summary>
            [Newtonsoft.Json.JsonProperty("toPhoneEmail")]
            public string ToPhoneEmail { get; set; }
    
            /// <summary>
            /// 读乐用户名
            /// </summary>
            [Newtonsoft.Json.JsonProperty("userName")]
            public string UserName { get; set; }
    
            /// <summary>
            /// 校验码
            /// </summary>
            [Newtonsoft.Json.JsonProperty("authCode")]
            public string AuthCode { get; set; }
    
            /// <summary>
            /// 新密码
            /// </summary>
            [Newtonsoft.Json.JsonProperty("userPassword")]
            public string UserPassword { get; set; }
    
            /// <summary>
            /// 姓名,当注册时，保存姓名
            /// </summary>
            [Newtonsoft.Json.JsonProperty("realName")]
            public string RealName { get; set; }
    
            /// <summary>
            /// uuid,当注册时重新注册需要传
            /// </summary>
            [Newtonsoft.Json.JsonProperty("uuid")]
            public string Uuid { get; set; }

            /// <summary>
            /// 获取响应的类型
            /// </summary>
            [Newtonsoft.Json.JsonIgnore]
            public Response RespType { get; set; }
    
            internal override string Url => "{{host}}/v1/userEnter/clickNextStep";
        }    

        public class Response : ResponseBase<Response.RespBody>
        { 
            /// <summary>
            /// In ResetTerminalPassword the "terminalUser" key maps to an object, but here it is
            /// read as a plain string, which its summary calls the uuid. A JSON object under this
            /// key would not fit a string property.
            /// </summary>
            public class RespBody
            {
                /// <summary>
                /// uuid
                /// </summary>
                [Newtonsoft.Json.JsonProperty("terminalUser")]
                public string TerminalUser { get; set; }
            }
        }
    }

}
