/*
 * Newtonsoft.Json maps a response into these classes: an error number, an error message and a data
 * object. The data object holds a list of books, each with an id and a download-state string.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DigiBook
{
    class LantevanBook
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("download_state")]
        public string DownloadSate { get; set; }
    }

    class LantevanBookList
    {
        [JsonProperty("list")]
        public List<LantevanBook> List { get; set; }
    }

    class LantevanBookResp
    {
        [JsonProperty("errno")]
        public string ErrNo { get; set; }

        [JsonProperty("data")]
        public LantevanBookList Data { get; set; }

        [JsonProperty("errmsg")]
        public string ErrMsg { get; set; }
    }

}
