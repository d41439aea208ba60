/*
 * JSON shapes for a book-list reply, mapped with Newtonsoft attributes: LantevanMyBookData holds
 * errno, errmsg and a data object whose list carries LantevanBookInfo entries, each with a nested
 * LantevanBookDetail.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DigiBook.Entity
{
    public class LantevanBookInfo
    {
        /// <summary>
        /// 教材编码 2007_9
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }
        /// <summary>
        /// 书名
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// 封面url
        /// </summary>
        [JsonProperty("cover_img_url")]
        public string CoverImgUrl { get; set; }
        /// <summary>
        /// Defaults to "1", and it keeps that value when the JSON has no type key.
        /// </summary>
        private string type = "1";
        [JsonProperty("type")]
        public string Type
        {
            get { return type; }
            set { type = value; }
        }
        /// <summary>
        /// 下载状态
        /// </summary>
        [JsonProperty("download_state")]
        public string DownloadState { get; set; }
        /// <summary>
        /// Left null when the reply has no detail object.
        /// </summary>
        [JsonProperty("detail")]
        public LantevanBookDetail Detail { get; set; }
    }
    public class LantevanMyBookList
    {
        [JsonProperty("list")]
        public List<LantevanBookInfo> List { get; set; }
    }

    public class LantevanMyBookData
    {
        /// <summary>
        /// Kept as a string, so compare it against string codes, not numbers.
        /// </summary>
        [JsonProperty("errno")]
        public string Errno { get; set; }
        [JsonProperty("data")]
        public LantevanMyBookList Data { get; set; }
        [JsonProperty("errmsg")]
        public string ErrMsg { get; set; }
    }
}
