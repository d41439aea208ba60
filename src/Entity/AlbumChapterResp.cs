using Newtonsoft.Json;

namespace DigiBook.Entity
{
    /// <summary>
    /// The partner service's reply with the album chapters of a book.
    /// </summary>
    public class AlbumChapterResp
    {
        [JsonProperty("code")]
        public int Code { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }
        [JsonProperty("body")]
        public AlbumChapterBody Body { get; set; }

        public class AlbumChapterBody
        {
            [JsonProperty("albumChapters")]
            public AlbumChapter[] AlbumChapters { get; set; }
        }
    }
}
