/*
 * Models for fetching textbooks by study stage: a GET query with one stage string, answered by a
 * list of curriculum entries with uuid, name, sort order, grade and stage.
 * System.Collections.Generic is imported for that List.
 */
using System.Collections.Generic;

namespace DigiBook.Models.UserEnter
{
    /// <summary>
    /// 根据学段从教研系统获取教材
    /// </summary>
    public class GetCurriculumByStage
    {    
        /// <summary>
        /// Stage is a string here, while the response record in CheckNameEmail types the study
        /// section as an int.
        /// </summary>
        public class Request : RequestBase, IPlatformApplication, IMethodGet, IServicePublic, IDataTypeQuery
        {
            /// <summary>
            /// 学段
            /// </summary>
            [Newtonsoft.Json.JsonProperty("stage")]
            public string Stage { get; set; }

            /// <summary>
            /// 获取响应的类型
            /// </summary>
            [Newtonsoft.Json.JsonIgnore]
            public Response RespType { get; set; }
    
            internal override string Url => "{{host}}/v1/userEnter/getCurriculumByStage";
        }    

        public class Response : ResponseBase<Response.RespBody>
        { 
            public class RespBody
            {
                /// <summary>
                /// Null when "curriculum" is absent and empty for an empty JSON array. Entries keep
                /// the server's order, since nothing here sorts them by Sort.
                /// </summary>
                [Newtonsoft.Json.JsonProperty("curriculum")]
                public List<Curriculum> Curriculum { get; set; }
            }    
            /// <summary>
            /// Sort is an int, so a non-numeric value fails deserialization; Grade and Stage stay
            /// strings.
            /// </summary>
            public class Curriculum
            {
                /// <summary>
                /// uuid
                /// </summary>
                [Newtonsoft.Json.JsonProperty("uuid")]
                public string Uuid { get; set; }
        
                /// <summary>
                /// 名字
                /// </summary>
                [Newtonsoft.Json.JsonProperty("name")]
                public string Name { get; set; }
        
                /// <summary>
                /// 排序
                /// </summary>
                [Newtonsoft.Json.JsonProperty("sort")]
                public int Sort { get; set; }
        
                /// <summary>
                /// 年级
                /// </summary>
                [Newtonsoft.Json.JsonProperty("grade")]
                public string Grade { get; set; }
        
                /// <summary>
                /// 学段
                /// </summary>
                [Newtonsoft.Json.JsonProperty("stage")]
                public string Stage { get; set; }
            }
        }
    }

}
