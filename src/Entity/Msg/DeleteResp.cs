/*
 * JSON reply of a delete request: numeric code and message.
 */
using Newtonsoft.Json;

namespace DigiBook.Entity.Msg
{
    public class DeleteResp
    {
        [JsonProperty("code")]
        public int Code { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
