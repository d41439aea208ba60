/*
 * Describes the teacher's class-list call. The request has no sent fields, because RespType
 * carries no JsonProperty, so RestManager issues a plain GET to the classes URL. The response
 * nests a list of classes; each class has an id, a grade-and-name block and its students, which
 * reuse the Students model's Student type.
 */
namespace DigiBook.Models.MyClass
{
    /// <summary>
    /// 教师的班级列表（含学生）
    /// </summary>
    public class List
    {
        /// <summary>
        /// GET request of the signed-in teacher's classes; the token names the teacher.
        /// </summary>
        public class Request : RequestBase, IPlatformApplication, IMethodGet, IServiceApi, IDataTypeQuery
        {
            /// <summary>
            /// 获取响应的类型
            /// </summary>
            [Newtonsoft.Json.JsonIgnore]
            public Response RespType { get; set; }

            /// <summary>
            /// Because of IServiceApi, RestManager replaces {{host}} with the RestApiHost setting.
            /// </summary>
            internal override string Url => "{{host}}/api/v1/classes";
        }

        public class Response : ResponseBase<Response.RespBody>
        {
            public class RespBody
            {
                /// <summary>
                /// Inside Response, List means the nested Response.List class below and not the
                /// outer List class. This property is null when the reply has no "list" field.
                /// </summary>
                [Newtonsoft.Json.JsonProperty("list")]
                public System.Collections.Generic.List<List> List { get; set; }
            }
            /// <summary>
            /// Each entry pairs a class id with its name data and its students.
            /// </summary>
            public class List
            {
                /// <summary>
                /// 班级Id
                /// </summary>
                [Newtonsoft.Json.JsonProperty("classId")]
                public string ClassId { get; set; }

                /// <summary>
                /// Null when the reply omits "appClass".
                /// </summary>
                [Newtonsoft.Json.JsonProperty("appClass")]
                public AppClass AppClass { get; set; }

                /// <summary>
                /// 班级学生
                /// </summary>
                [Newtonsoft.Json.JsonProperty("student")]
                public System.Collections.Generic.List<Students.Response.Student> Student { get; set; }
            }
            /// <summary>
            /// GradeBy is a number, while ClazzBy is the class name text.
            /// </summary>
            public class AppClass
            {
                /// <summary>
                /// 年级
                /// </summary>
                [Newtonsoft.Json.JsonProperty("gradeBy")]
                public int GradeBy { get; set; }

                /// <summary>
                /// 班级名称
                /// </summary>
                [Newtonsoft.Json.JsonProperty("clazzBy")]
                public string ClazzBy { get; set; }
            }
        }
    }

}
