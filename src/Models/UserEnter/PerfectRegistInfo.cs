/*
 * Models for completing a registration profile: a PATCH whose six string fields (uuid, user type,
 * study section, school id, grade, curriculum ids) go in the query, answered with an empty body.
 */
namespace DigiBook.Models.UserEnter
{
    /// <summary>
    /// 完善用户注册的一些信息
    /// </summary>
    public class PerfectRegistInfo
    {    
        /// <summary>
        /// The property schoolId starts lowercase, unlike its siblings, but JsonProperty fixes the
        /// key, so the name sent is "schoolId" either way. All values are strings, including the
        /// numeric-looking grade.
        /// </summary>
        public class Request : RequestBase, IPlatformApplication, IMethodPatch, IServicePublic, IDataTypeQuery
        {
            /// <summary>
            /// uuid
            /// </summary>
            [Newtonsoft.Json.JsonProperty("uuid")]
            public string Uuid { get; set; }
    
            /// <summary>
            /// 用户类型
            /// </summary>
            [Newtonsoft.Json.JsonProperty("userType")]
            public string UserType { get; set; }
    
            /// <summary>
            /// 学段
            /// </summary>
            [Newtonsoft.Json.JsonProperty("studySection")]
            public string StudySection { get; set; }
    
            /// <summary>
            /// 学校名字id
            /// </summary>
            [Newtonsoft.Json.JsonProperty("schoolId")]
            public string schoolId { get; set; }
    
            /// <summary>
            /// 年级10,20... 11，12
            /// </summary>
            [Newtonsoft.Json.JsonProperty("grade")]
            public string Grade { get; set; }
    
            /// <summary>
            /// 教材Id
            /// </summary>
            [Newtonsoft.Json.JsonProperty("curriculumIds")]
            public string CurriculumIds { get; set; }

            /// <summary>
            /// 获取响应的类型
            /// </summary>
            [Newtonsoft.Json.JsonIgnore]
            public Response RespType { get; set; }
    
            internal override string Url => "{{host}}/v1/userEnter/perfectRegistInfo";
        }    

        public class Response : ResponseBase<Response.RespBody>
        { 
            /// <summary>
            /// RespBody has no members, so Newtonsoft.Json drops any content under "body". A caller
            /// can only read Code, Message and the error fields.
            /// </summary>
            public class RespBody
            {
            }
        }
    }

}
