/*
 * JSON models for notices: NoticeList is a paged reply whose data holds NoticeData entries, and
 * NoticeUnread carries unread counts split into three categories. Paging fields are strings while
 * code is an int.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DigiBook.Entity.Msg
{
    /// <summary>
    /// A single notice; read state and attribution come through as ints, not booleans.
    /// </summary>
    public class NoticeData
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        /// <summary>
        /// 公告属性
        /// </summary>
        [JsonProperty("attribution")]
        public int Attribution { get; set; }
        [JsonProperty("content")]
        public string Content { get; set; }
        [JsonProperty("remark")]
        public string Remark { get; set; }
        [JsonProperty("senderName")]
        public string SenderName { get; set; }
        /// <summary>
        /// 是否已读
        /// </summary>
        [JsonProperty("isRead")]
        public int IsRead { get; set; }
        /// <summary>
        /// 发送时间
        /// </summary>
        [JsonProperty("sendTime")]
        public string SendTime { get; set; }
        /// <summary>
        /// 公告与接收者关系id
        /// </summary>
        [JsonProperty("ncid")]
        public string Ncid { get; set; }
    }
    public class NoticeList
    {
        [JsonProperty("code")]
        public int Code { get; set; }
        /// <summary>
        /// Count, limit, page and total arrive as strings and must be parsed before any arithmetic.
        /// </summary>
        [JsonProperty("count")]
        public string Count { get; set; }
        [JsonProperty("limit")]
        public string Limit { get; set; }
        [JsonProperty("page")]
        public string Page { get; set; }
        [JsonProperty("total")]
        public string Total { get; set; }
        [JsonProperty("data")]
        public List<NoticeData> Data { get; set; }
    }

    public class NoticeUnreadData
    {
        /// <summary>
        /// The reply's data object uses the keys "0", "1" and "2"; a missing key leaves its counter
        /// at 0.
        /// </summary>
        [JsonProperty("0")]
        public int NoticeCount { get; set; }
        [JsonProperty("1")]
        public int EduCount { get; set; }
        [JsonProperty("2")]
        public int ComCount { get; set; }
    }

    public class NoticeUnread
    {
        [JsonProperty("code")]
        public int Code { get; set; }
        [JsonProperty("data")]
        public NoticeUnreadData Data { get; set; }
    }
}
