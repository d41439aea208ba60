/*
 * JSON reply of a mark-as-read request: numeric code and message.
 */
using Newtonsoft.Json;

namespace DigiBook.Entity.Msg
{
    public class ReadResp
    {
        [JsonProperty("code")]
        public int Code { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
