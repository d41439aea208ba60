/*
 * Request and response models for a file upload. The request sends its byte array under the key
 * "file" to the address in the static Url field, whose "{{host}}" prefix is kept as written, and
 * it declares IMethodPost and IDataTypeBodyForm next to RequestBase. The response body nests an
 * Info object with the stored file's name without suffix, size in bytes, suffix and HTTP address.
 */
namespace DigiBook.Models.UploadFile
{
    /// <summary>
    /// 上传文件
    /// </summary>
    public class UploadFile
    {
        /// <summary>
        /// The upload address, which the request sends to.
        /// </summary>
        public static readonly string Url= "{{host}}/api/v1/files/upload";
        /// <summary>
        /// RespType carries JsonIgnore, so it stays out of the serialized request and only the file
        /// bytes are sent as data.
        /// </summary>
        public class Request : RequestBase, IPlatformApplication, IMethodPost, IServiceApi, IDataTypeBodyForm
        {
            /// <summary>
            /// 文件内容
            /// </summary>
            [Newtonsoft.Json.JsonProperty("file")]
            public byte[] File { get; set; }

            /// <summary>
            /// 获取响应的类型
            /// </summary>
            [Newtonsoft.Json.JsonIgnore]
            public Response RespType { get; set; }
    
            /// <summary>
            /// Reads the outer static field, so the request and the outer class report one address.
            /// </summary>
            internal override string Url => UploadFile.Url;
        }    

        public class Response : ResponseBase<Response.RespBody>
        { 
            public class RespBody
            {
                /// <summary>
                /// The JSON key "info" fills MySelfInfo, and this property stays null when the key
                /// is missing.
                /// </summary>
                [Newtonsoft.Json.JsonProperty("info")]
                public Info MySelfInfo { get; set; }
            }    
            public class Info
            {
                /// <summary>
                /// 不含后缀的文件名
                /// </summary>
                [Newtonsoft.Json.JsonProperty("fileName")]
                public string FileName { get; set; }
        
                /// <summary>
                /// 文件大小,单位字节
                /// </summary>
                [Newtonsoft.Json.JsonProperty("size")]
                public int Size { get; set; }
        
                /// <summary>
                /// 文件的后缀
                /// </summary>
                [Newtonsoft.Json.JsonProperty("suffix")]
                public string Suffix { get; set; }
        
                /// <summary>
                /// 上传文件的HTTP地址
                /// </summary>
                [Newtonsoft.Json.JsonProperty("url")]
                public string Url { get; set; }
            }
        }
    }

}
