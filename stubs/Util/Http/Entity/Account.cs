// Stand-in for the in-house Util library: the UUAS account of the signed-in user.
using Newtonsoft.Json;

namespace Util.Http.Entity
{
    public class Account
    {
        [JsonProperty("uuid")]
        public string Uuid { get; set; }
        [JsonProperty("userName")]
        public string UserName { get; set; }
        [JsonProperty("token")]
        public string Token { get; set; }
        /// <summary>0 = student, 1 = teacher.</summary>
        [JsonProperty("userType")]
        public int UserType { get; set; }
        [JsonProperty("isClassAudited")]
        public bool IsClassAudited { get; set; }
        [JsonIgnore]
        public bool IsNewLogin { get; set; }
    }
}
