using Newtonsoft.Json;

namespace DigiBook.Entity
{
    /// <summary>
    /// Catalogue detail exactly as the server sends it. Every field is a string, including Size
    /// (bytes) and PublishTime, so callers must parse them before doing any arithmetic. Each code
    /// field (Rkxd, Zxxkc, Nj, Fascicule) has a matching *_name field that holds its display text.
    /// </summary>
    public class LantevanBookDetail
    {
        /// <summary>
        /// 系列
        /// </summary>
        [JsonProperty("series")]
        public string Series { get; set; }
        /// <summary>
        /// 版次
        /// </summary>
        [JsonProperty("edition")]
        public string Edition { get; set; }
        /// <summary>
        /// 入口学段
        /// </summary>
        [JsonProperty("rkxd")]
        public string Rkxd { get; set; }
        /// <summary>
        /// 入口学段名称
        /// </summary>
        [JsonProperty("rkxd_name")]
        public string RkxdName { get; set; }
        /// <summary>
        /// 学科
        /// </summary>
        [JsonProperty("zxxkc")]
        public string Zxxkc { get; set; }
        /// <summary>
        /// 学科名称
        /// </summary>
        [JsonProperty("zxxkc_name")]
        public string ZxxkcName { get; set; }
        /// <summary>
        /// 年级
        /// </summary>
        [JsonProperty("nj")]
        public string Nj { get; set; }
        /// <summary>
        /// 年级名称
        /// </summary>
        [JsonProperty("nj_name")]
        public string NjName { get; set; }
        /// <summary>
        /// 分册
        /// </summary>
        [JsonProperty("fascicule")]
        public string Fascicule { get; set; }
        /// <summary>
        /// 分册名称
        /// </summary>
        [JsonProperty("fascicule_name")]
        public string FasciculeName { get; set; }
        /// <summary>
        /// 出版社
        /// </summary>
        [JsonProperty("publisher")]
        public string Publisher { get; set; }
        /// <summary>
        /// 出版时间
        /// </summary>
        [JsonProperty("publish_time")]
        public string PublishTime { get; set; }
        /// <summary>
        /// 单本书数据包文件尺寸(字节)
        /// </summary>
        [JsonProperty("size")]
        public string Size { get; set; }
        /// <summary>
        /// 栏目
        /// </summary>
        [JsonProperty("ceci")]
        public string Ceci { get; set; }
    }
}
