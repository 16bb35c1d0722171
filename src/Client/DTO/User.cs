/*
 * Maps a user JSON object to an external id and a nested Roles object.
 */
using Newtonsoft.Json;

namespace Device.Goto.Client.DTO
{
    public class User
    {
        [JsonProperty("externalId")]
        public string ExternalId { get; set; }

        [JsonProperty("roles")]
        public Roles Roles { get; set; }

    }
}
