/*
 * Models for resetting a password: a PATCH with a form body of user name and new password,
 * answered by the updated account record under "terminalUser". The record class mirrors the one
 * nested in CheckNameEmail field for field and key for key, but the two are distinct types, so a
 * field added to one is not seen through the other.
 */
namespace DigiBook.Models.UserEnter
{
    /// <summary>
    /// 重置密码
    /// </summary>
    public class ResetTerminalPassword
    {    
        /// <summary>
        /// Both values are strings and go in the form body; per its summary, TerminalUserName is
        /// the name generated by userEnter. RespType is excluded by JsonIgnore.
        /// </summary>
        public class Request : RequestBase, IPlatformApplication, IMethodPatch, IServicePublic, IDataTypeBodyForm
        {
            /// <summary>
            /// 读乐用户名，userEnter生成
            /// </summary>
            [Newtonsoft.Json.JsonProperty("terminalUserName")]
            public string TerminalUserName { get; set; }
    
            /// <summary>
            /// 新密码
            /// </summary>
            [Newtonsoft.Json.JsonProperty("newPassword")]
            public string NewPassword { get; set; }

            /// <summary>
            /// 获取响应的类型
            /// </summary>
            [Newtonsoft.Json.JsonIgnore]
            public Response RespType { get; set; }
    
            /// <summary>
            /// Literal "{{host}}" prefix followed by the v1/userEnter path.
            /// </summary>
            internal override string Url => "{{host}}/v1/userEnter/resetTerminalPassword";
        }    

        /// <summary>
        /// Status fields come from ResponseBase, whose Code falls back to 200 or 500 when the JSON
        /// has no code.
        /// </summary>
        public class Response : ResponseBase<Response.RespBody>
        { 
            public class RespBody
            {
                /// <summary>
                /// An object here, while ClickNextStep reads the same key as a string. Null if the
                /// key is missing.
                /// </summary>
                [Newtonsoft.Json.JsonProperty("terminalUser")]
                public TerminalUser TerminalUser { get; set; }
            }    
            /// <summary>
            /// StudySection, UserType, UseState and RegistrationType are ints, so non-numeric JSON
            /// values for them fail deserialization. RegisterTime and LastLoginTime are object, so
            /// Newtonsoft.Json stores whichever JSON value arrives and callers must check its
            /// runtime type. The record also returns UserPassword as a plain string field.
            /// </summary>
            public class TerminalUser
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
