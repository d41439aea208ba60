/*
 * A book chapter read from JSON. JsonProperty maps each camelCase key to its property. Downloaded,
 * Selected and Exceptioned have no attribute, so Json.NET uses their property names. They start as
 * false and hold the chapter's local state.
 */
using Newtonsoft.Json;

namespace DigiBook.Entity
{
    /// <summary>
    /// A chapter of a partner album (row of the album_chapter table).
    /// </summary>
    public class AlbumChapter
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("parentId")]
        public string ParentId { get; set; }
        [JsonProperty("chapterType")]
        public string ChapterType { get; set; }
        [JsonProperty("bookId")]
        public string BookId { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("isDeleted")]
        public string IsDeleted { get; set; }
        /// <summary>
        /// StartPage and EndPage are integers, like ChapterNo; a key missing from the JSON leaves
        /// the value at 0.
        /// </summary>
        [JsonProperty("startPage")]
        public int StartPage { get; set; }
        [JsonProperty("endPage")]
        public int EndPage { get; set; }
        [JsonProperty("chapterNo")]
        public int ChapterNo { get; set; }
        public bool Downloaded { get; set; }
        public bool Selected { get; set; }
        public bool Exceptioned { get; set; }
    }
}
