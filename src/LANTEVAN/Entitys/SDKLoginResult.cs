/*
 * Holds the partner SDK login reply: a status code, a message, and a DataMap with the authorize
 * code, user id, client id and expiry values. HttpUtils.GetNewLoginResult reads it.
 */
using Newtonsoft.Json;
using System;

namespace DigiBook.LANTEVAN.Entitys
{
    class SDKLoginResult
    {
        [JsonProperty("statusCode")]
        public string StatusCode { get; set; }
        [JsonProperty("dataMap")]
        public DataMapEntity DataMap { get; set; }
        [JsonProperty("msg")]
        public string Msg { get; set; }

        public class DataMapEntity
        {
            [JsonProperty("authorize_code")]
            public string AuthorizeCode { get; set; }
            [JsonProperty("s_create_time")]
            public string SCreateTime { get; set; }
            [JsonProperty("expires_time")]
            public Nullable<long> ExpiresTime { get; set; }
            [JsonProperty("expires_in")]
            public Nullable<long> ExpiresIn { get; set; }
            [JsonProperty("user_id")]
            public string UserId { get; set; }
            [JsonProperty("last_request_time")]
            public string LastRequestTime { get; set; }
            [JsonProperty("client_id")]
            public string ClientId { get; set; }
            /// <summary>
            /// Not read from JSON. GetNewLoginResult fills it with the millisecond timestamp of
            /// SCreateTime, and leaves it null when that text is empty or fails to parse.
            /// </summary>
            [JsonIgnore]
            public string Ticket { get; set; }
        }
    }
}
