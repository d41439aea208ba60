/*
 * Describes the call that lists the students of one class. RestManager appends the request's
 * ClassId to the URL as a classId query value and sends a GET to the API host. The reply nests the
 * students under body content.student. The Student type defined here is also used by the class
 * list model.
 */
namespace DigiBook.Models.MyClass
{
    /// <summary>
    /// 班级的学生
    /// </summary>
    public class Students
    {
        /// <summary>
        /// GET query request of the students of one class of the signed-in teacher.
        /// </summary>
        public class Request : RequestBase, IPlatformApplication, IMethodGet, IServiceApi, IDataTypeQuery
        {
            /// <summary>
            /// 班级Id
            /// </summary>
            [Newtonsoft.Json.JsonProperty("classId")]
            public string ClassId { get; set; }

            /// <summary>
            /// 获取响应的类型
            /// </summary>
            [Newtonsoft.Json.JsonIgnore]
            public Response RespType { get; set; }

            /// <summary>
            /// For example, ClassId "c1" gives "{RestApiHost}/api/v1/classes/students?classId=c1".
            /// When ClassId is null, the query is left out.
            /// </summary>
            internal override string Url => "{{host}}/api/v1/classes/students";
        }

        public class Response : ResponseBase<Response.RespBody>
        {
            public class RespBody
            {
                /// <summary>
                /// Null when the reply has no "content" object. Its student list can likewise be
                /// null.
                /// </summary>
                [Newtonsoft.Json.JsonProperty("content")]
                public Content Content { get; set; }
            }
            public class Content
            {
                [Newtonsoft.Json.JsonProperty("student")]
                public System.Collections.Generic.List<Student> Student { get; set; }
            }
            /// <summary>
            /// Every field is a string. Fields missing from the reply stay null.
            /// </summary>
            public class Student
            {
                /// <summary>
                /// uuid
                /// </summary>
                [Newtonsoft.Json.JsonProperty("uuid")]
                public string Uuid { get; set; }

                /// <summary>
                /// 真实姓名
                /// </summary>
                [Newtonsoft.Json.JsonProperty("realName")]
                public string RealName { get; set; }

                /// <summary>
                /// 读乐用户名
                /// </summary>
                [Newtonsoft.Json.JsonProperty("terminalUserName")]
                public string TerminalUserName { get; set; }

                /// <summary>
                /// 头像地址
                /// </summary>
                [Newtonsoft.Json.JsonProperty("headPortrait")]
                public string HeadPortrait { get; set; }
            }
        }
    }

}
