/*
 * Models for the check-name-and-email call. It is a GET query with user name, email, phone and use
 * type, answered by a body whose terminalUser object holds a nested checkNameEmail record and a
 * toEmail string. Inside Response the name CheckNameEmail means the nested record class, not this
 * outer class. Every field maps to a fixed JSON key through JsonProperty, so C# names can change
 * without changing what is sent or read.
 */
namespace DigiBook.Models.UserEnter
{
    /// <summary>
    /// 检验姓名与邮箱
    /// </summary>
    public class CheckNameEmail
    {    
        /// <summary>
        /// The four string properties become query keys. The key here is "useType", while the
        /// response record uses "userType", so the two are different fields. RespType is ignored by
        /// the serializer and never sent.
        /// </summary>
        public class Request : RequestBase, IPlatformApplication, IMethodGet, IServicePublic, IDataTypeQuery
        {
            /// <summary>
            /// 读乐用户名
            /// </summary>
            [Newtonsoft.Json.JsonProperty("terminalUserName")]
            public string TerminalUserName { get; set; }
    
            /// <summary>
            /// 校验邮箱
            /// </summary>
            [Newtonsoft.Json.JsonProperty("toEmail")]
            public string ToEmail { get; set; }
    
            /// <summary>
            /// 手机号
            /// </summary>
            [Newtonsoft.Json.JsonProperty("mobilePhone")]
            public string MobilePhone { get; set; }
    
            /// <summary>
            /// 用户类型
            /// </summary>
            [Newtonsoft.Json.JsonProperty("useType")]
            public string UseType { get; set; }

            /// <summary>
            /// 获取响应的类型
            /// </summary>
            [Newtonsoft.Json.JsonIgnore]
            public Response RespType { get; set; }
    
            /// <summary>
            /// The "{{host}}" part stays a literal inside the string, followed by the v1/userEnter
            /// path shared by the other user-entry calls.
            /// </summary>
            internal override string Url => "{{host}}/v1/userEnter/checkNameEmail";
        }    

        public class Response : ResponseBase<Response.RespBody>
        { 
            public class RespBody
            {
                /// <summary>
                /// A missing "terminalUser" key leaves this null, so callers must check it before
                /// reading the nested record.
                /// </summary>
                [Newtonsoft.Json.JsonProperty("terminalUser")]
                public TerminalUser TerminalUser { get; set; }
            }    
            public class TerminalUser
            {
                /// <summary>
                /// Typed as Response.CheckNameEmail, because nested-type lookup finds the inner
                /// class before the outer one.
                /// </summary>
                [Newtonsoft.Json.JsonProperty("checkNameEmail")]
                public CheckNameEmail CheckNameEmail { get; set; }
        
                /// <summary>
                /// 到期邮箱
                /// </summary>
                [Newtonsoft.Json.JsonProperty("toEmail")]
                public string ToEmail { get; set; }
            }    
            /// <summary>
            /// Account record as returned by the server. It has the same fields and keys as the
            /// TerminalUser class in ResetTerminalPassword but is a separate type, so one cannot be
            /// assigned to the other. StudySection, UserType, UseState and RegistrationType are
            /// ints, so a non-numeric JSON value for them fails deserialization. RegisterTime and
            /// LastLoginTime are typed object, so Newtonsoft.Json keeps whatever JSON value arrives
            /// and callers must test its runtime type before use.
            /// </summary>
            public class CheckNameEmail
            {
                /// <summary>
                /// UUID
                /// </summary>
                [Newtonsoft.Json.JsonProperty("uuid")]
                public string Uuid { get; set; }
        
                /// <summary>
                /// 读乐用户名
                /// </summary>
                [Newtonsoft.Json.JsonProperty("terminalUserName")]
                public string TerminalUserName { get; set; }
        
                /// <summary>
                /// 用户密码
                /// </summary>
                [Newtonsoft.Json.JsonProperty("userPassword")]
                public string UserPassword { get; set; }
        
                /// <summary>
                /// 学校Id
                /// </summary>
                [Newtonsoft.Json.JsonProperty("schoolId")]
                public string SchoolId { get; set; }
        
                /// <summary>
                /// 学段
                /// </summary>
                [Newtonsoft.Json.JsonProperty("studySection")]
                public int StudySection { get; set; }
        
                /// <summary>
                /// 用户类型
                /// </summary>
                [Newtonsoft.Json.JsonProperty("userType")]
                public int UserType { get; set; }
        
                /// <summary>
                /// 业务1平台真实名字
                /// </summary>
                [Newtonsoft.Json.JsonProperty("realName")]
                public string RealName { get; set; }
        
                /// <summary>
                /// 性别，0男生，1女
                /// </summary>
                [Newtonsoft.Json.JsonProperty("gender")]
                public bool Gender { get; set; }
        
                /// <summary>
                /// 邮箱
                /// </summary>
                [Newtonsoft.Json.JsonProperty("email")]
                public string Email { get; set; }
        
                /// <summary>
                /// 移动电话
                /// </summary>
                [Newtonsoft.Json.JsonProperty("mobilePhone")]
                public string MobilePhone { get; set; }
        
                /// <summary>
                /// 激活或删除，0无效，1有效，2删除
                /// </summary>
                [Newtonsoft.Json.JsonProperty("useState")]
                public int UseState { get; set; }
        
                /// <summary>
                /// 注册时间
                /// </summary>
                [Newtonsoft.Json.JsonProperty("registerTime")]
                public object RegisterTime { get; set; }
        
                /// <summary>
                /// 上次登录时间
                /// </summary>
                [Newtonsoft.Json.JsonProperty("lastLoginTime")]
                public object LastLoginTime { get; set; }
        
                /// <summary>
                /// 注册的类型，1老师。2学生
                /// </summary>
                [Newtonsoft.Json.JsonProperty("registrationType")]
                public int RegistrationType { get; set; }
        
                /// <summary>
                /// classId
                /// </summary>
                [Newtonsoft.Json.JsonProperty("classId")]
                public string ClassId { get; set; }
            }
        }
    }

}
