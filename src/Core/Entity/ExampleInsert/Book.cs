/*
 * Describes the JSON shape of a paged list reply. Response carries a message, a numeric code and a
 * Body, and the Body's Info holds the Content list together with the paging counters. Newtonsoft
 * maps each property by the key given in its JsonProperty attribute.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DigiBook.Core.Entity.ExampleInsert
{
    public class Response
    {
        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("code")]
        public int Code { get; set; }

        [JsonProperty("body")]
        public Body Body { get; set; }
    }

    public class Body
    {
        [JsonProperty("Info")]
        public Info Info { get; set; }
    }

    /// <summary>
    /// Every paging field is nullable, so a key that is absent from the reply stays null instead of
    /// becoming 0 or false. Callers must check HasValue before they use these fields.
    /// </summary>
    public class Info
    {
        /// <summary>
        ///     范例列表
        /// </summary>
        [JsonProperty("content")]
        public List<Content> Content { get; set; }

        /// <summary>
        /// 是否最后一页
        /// </summary>
        [JsonProperty("last")]
        public bool? Last { get; set; }

        /// <summary>
        /// 总条数
        /// </summary>
        [JsonProperty("totalElements")]
        public int? TotalElements { get; set; }
        /// <summary>
        /// 总页数
        /// </summary>
        [JsonProperty("totalPages")]
        public int? TotalPages { get; set; }
        /// <summary>
        /// 页码
        /// </summary>
        [JsonProperty("number")]
        public int? Number { get; set; }
        /// <summary>
        /// 页量
        /// </summary>
        [JsonProperty("size")]
        public int? Size { get; set; }
        /// <summary>
        /// 是否第一页
        /// </summary>
        [JsonProperty("first")]
        public bool? First { get; set; }
        /// <summary>
        /// 每页行数
        /// </summary>
        [JsonProperty("numberOfElements")]
        public int? NumberOfElements { get; set; }
    }
}
