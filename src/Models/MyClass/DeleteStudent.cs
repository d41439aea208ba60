namespace DigiBook.Models.MyClass
{
    /// <summary>
    /// 从教师的班级中删除学生
    /// </summary>
    public class DeleteStudent
    {
        /// <summary>
        /// POST request whose student id is sent as query data.
        /// </summary>
        public class Request : RequestBase, IPlatformApplication, IMethodPost, IServiceApi, IDataTypeQuery
        {
            /// <summary>
            /// 学生uuid
            /// </summary>
            [Newtonsoft.Json.JsonProperty("studentId")]
            public string StudentId { get; set; }

            /// <summary>
            /// 获取响应的类型
            /// </summary>
            [Newtonsoft.Json.JsonIgnore]
            public Response RespType { get; set; }

            internal override string Url => "{{host}}/api/v1/classes/students/delete";
        }

        public class Response : ResponseBase<Response.RespBody>
        {
            /// <summary>
            /// The reply body is empty, so success is judged by Code alone.
            /// </summary>
            public class RespBody
            {
            }
        }
    }

}
