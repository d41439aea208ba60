using Newtonsoft.Json;

namespace DigiBook.Entity
{
    /// <summary>
    /// A partner book: its id and the version whose chapter files are stored locally.
    /// </summary>
    public class BookStoreItem
    {
        [JsonProperty("uuid")]
        public string Uuid { get; set; }
        [JsonProperty("version")]
        public string Version { get; set; }
    }
}
