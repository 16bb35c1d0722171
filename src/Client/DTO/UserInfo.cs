/*
 * Maps user info JSON to an id and name fields, and fullName is read as sent rather than built
 * from first and last.
 */
using Newtonsoft.Json;

namespace Device.Goto.Client.DTO
{
    public class UserInfo
    {
        [JsonProperty("userId")]
        public string UserId { get; set; }

        [JsonProperty("first")]
        public string First { get; set; }

        [JsonProperty("last")]
        public string Last { get; set; }

        [JsonProperty("fullName")]
        public string FullName { get; set; }

    }
}
