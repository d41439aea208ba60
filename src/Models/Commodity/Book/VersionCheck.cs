/*
 * Holds the data types for checking client versions. Request sends the terminal type to a versions
 * URL that keeps a {{host}} placeholder, and Response reads the matching Info from an info key.
 * Version, VersionInfo and VersionInfoNew describe other reply shapes, each with its own key
 * names. Three nested classes are all named Info, so each reference resolves to the Info of its
 * own enclosing class.
 */
using Newtonsoft.Json;

namespace DigiBook.Models.Commodity.Book
{
    public class VersionCheck
    {
        /// <summary>
        /// Only TerminalType is serialized, and it defaults to "PC" unless set.
        /// </summary>
        public class Request : RequestBase, IPlatformPublic,IMethodGet,IServiceApi,IDataTypeQuery
        {
            /// <summary>
            /// JsonIgnore keeps this property out of the serialized request data.
            /// </summary>
            [JsonIgnore]
            public Response RespType { get; set; }
            /// <summary>
            ///     终端类型（PC-学生端，PC-教师端，PC-家长端）
            /// </summary>
            [JsonProperty("terminalType")]
            public string TerminalType { get; set; } = "PC";
            internal override string Url
            {
                get
                {
                    // The {{host}} token is returned as is; nothing in this class replaces it.
                    return "{{host}}/api/v1/versions/versionByterminalType";
                }
            }
        }
        /// <summary>
        /// Uses RespBody as the type argument of ResponseBase, and RespBody reads the info key into
        /// Response.Info.
        /// </summary>
        public class Response : ResponseBase<Response.RespBody>
        {
            public class RespBody
            {
                /// <summary>
                /// This Info is the Response.Info class below, not the classes of the same name
                /// inside VersionInfo or VersionInfoNew.
                /// </summary>
                [JsonProperty("info")]
                public Info Info { get; set; }
            }

            /// <summary>
            /// Here UpdateTime is a nullable int, and the key is written IsUpdate with a capital I,
            /// whereas Version uses isUpdate.
            /// </summary>
            public class Info
            {
                /// <summary>
                /// versionNumber and uuid are plain strings, and no version comparison happens in
                /// this type.
                /// </summary>
                [JsonProperty("versionNumber")]
                public string VersionNumber { get; set; }
                [JsonProperty("uuid")]
                public string Uuid { get; set; }
                /// <summary>
                ///     终端类型（PC-学生端，PC-老师端，PC-家长端）
                /// </summary>
                [JsonProperty("terminalType")]
                public string TerminalType { get; set; }
                /// <summary>
                ///     下载路径
                /// </summary>
                [JsonProperty("downLinks")]
                public string DownLinks { get; set; }
                /// <summary>
                ///     更新人
                /// </summary>
                [JsonProperty("updatePerson")]
                public string UpdatePerson { get; set; }
                /// <summary>
                ///     更新描述
                /// </summary>
                [JsonProperty("updateDescribe")]
                public string UpdateDescribe { get; set; }
                /// <summary>
                ///     更新时间
                /// </summary>
                [JsonProperty("updateTime")]
                public int? UpdateTime { get; set; }
                /// <summary>
                /// 是否更新
                /// </summary>
                [JsonProperty("IsUpdate")]
                public bool? IsUpdate { get; set; }
            }
        }
        /// <summary>
        /// Another version record with different keys: version maps to VersionNumber, and url maps
        /// to DownLink.
        /// </summary>
        public class Version
        {
            /// <summary>
            /// Code is a nullable int here, while VersionInfo and VersionInfoNew read code as a
            /// string.
            /// </summary>
            [JsonProperty("code")]
            public int? Code { get; set; }

            /// <summary>
            /// CreateTime is kept as raw text.
            /// </summary>
            [JsonProperty("createTime")]
            public string CreateTime { get; set; }

            /// <summary>
            /// 版本
            /// </summary>
            [JsonProperty("version")]
            public string VersionNumber { get; set; }

            /// <summary>
            /// 下载位置
            /// </summary>
            [JsonProperty("url")]
            public string DownLink { get; set; }
            /// <summary>
            /// 是否更新
            /// </summary>
            [JsonProperty("isUpdate")]
            public bool? IsUpdate { get; set; }

        }

        /// <summary>
        /// 基础体验版版本对应信息
        /// </summary>
        public class VersionInfo
        {
            /// <summary>
            /// Code and Message are strings, so callers compare the code as text.
            /// </summary>
            [JsonProperty("code")]
            public string Code { get; set; }
            [JsonProperty("message")]
            public string Message { get; set; }
            /// <summary>
            /// Data resolves to VersionInfo.Info, not Response.Info.
            /// </summary>
            [JsonProperty("data")]
            public Info Data { get; set; }
            /// <summary>
            /// Every field is a string, including forcedUpdate, updateTime and isDeleted, so the
            /// caller must parse any flag or time.
            /// </summary>
            public class Info
            {
                /// <summary>
                ///     版本id
                /// </summary>
                [JsonProperty("uuid")]
                public string Uuid { get; set; }
                /// <summary>
                ///    版本
                /// </summary>
                [JsonProperty("versionNumber")]
                public string VersionNumber { get; set; }
                /// <summary>
                ///     终端类型
                /// </summary>
                [JsonProperty("terminalType")]
                public string TerminalType { get; set; }
                /// <summary>
                ///     下载路径
                /// </summary>
                [JsonProperty("downloadLink")]
                public string DownloadLink { get; set; }
                /// <summary>
                ///     更新描述
                /// </summary>
                [JsonProperty("updateDescribe")]
                public string UpdateDescribe { get; set; }
                /// <summary>
                ///     是否强制更新
                /// </summary>
                [JsonProperty("forcedUpdate")]
                public string ForcedUpdate { get; set; }
                /// <summary>
                ///     更新人
                /// </summary>
                [JsonProperty("updatePerson")]
                public string UpdatePerson { get; set; }
                /// <summary>
                ///     更新时间
                /// </summary>
                [JsonProperty("updateTime")]
                public string UpdateTime { get; set; }
                /// <summary>
                ///     是否删除
                /// </summary>
                [JsonProperty("isDeleted")]
                public string IsDeleted { get; set; }
            }
        }
        /// <summary>
        /// 新版本信息List
        /// </summary>
        public class VersionInfoNew
        {
            /// <summary>
            /// The same code and message pair as VersionInfo, also read as strings.
            /// </summary>
            [JsonProperty("code")]
            public string Code { get; set; }
            [JsonProperty("message")]
            public string Message { get; set; }
            /// <summary>
            /// Data resolves to VersionInfoNew.Info.
            /// </summary>
            [JsonProperty("data")]
            public Info Data { get; set; }
            /// <summary>
            /// The three flags are plain ints, so a missing key reads as 0, and DownloadMes stays
            /// null when its key is absent. Each DLM entry carries a TargetNumber, but nothing here
            /// sorts the array, so it keeps the order of the JSON.
            /// </summary>
            public class Info
            {
                /// <summary>
                ///     是否增量
                /// </summary>
                [JsonProperty("ifIncremental")]
                public int IfIncremental { get; set; }
                /// <summary>
                ///    是否存在可升级版本
                /// </summary>
                [JsonProperty("ifUpdate")]
                public int IfUpdate { get; set; }
                /// <summary>
                ///     是否是强制升级
                /// </summary>
                [JsonProperty("isMandatory")]
                public int IsMandatory { get; set; }
                /// <summary>
                ///     升级信息
                /// </summary>
                [JsonProperty("downloadMes")]
                public DLM[] DownloadMes { get; set; }
            }
            /// <summary>
            /// 新版升级信息实体
            /// </summary>
            public class DLM
            {
                /// <summary>
                ///     下载路径
                /// </summary>
                [JsonProperty("downloadLink")]
                public string DownloadLink { get; set; }
                /// <summary>
                ///     升级顺序
                /// </summary>
                [JsonProperty("targetNumber")]
                public int TargetNumber { get; set; }
                /// <summary>
                ///     升级版本
                /// </summary>
                [JsonProperty("targetVersion")]
                public string TargetVersion { get; set; }
                /// <summary>
                ///     更新描述
                /// </summary>
                [JsonProperty("updateDescribe")]
                public string UpdateDescribe { get; set; }
            }
        }
    }
}
