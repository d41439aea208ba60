// Stand-in for the in-house Util library: the reply envelope of the UUAS, auth and book services.
using Newtonsoft.Json;

namespace Util.Http
{
    internal class ServiceReply<T>
    {
        [JsonProperty("code")]
        public int Code { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }
        [JsonProperty("body")]
        public T Body { get; set; }

        /// <summary>
        /// Sends a GET and parses the envelope; null when nothing came back.
        /// </summary>
        internal static ServiceReply<T> Get(string tag, string url)
        {
            string text = HttpEngine.Send(tag, "GET", url, null, null, null, out int status);
            return string.IsNullOrEmpty(text) ? null : JsonConvert.DeserializeObject<ServiceReply<T>>(text);
        }
    }
}
