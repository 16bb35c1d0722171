/*
 * Maps a permissions JSON object that holds a single reporting flag.
 */
using Newtonsoft.Json;

namespace Device.Goto.Client.DTO
{
    public class Permissions
    {
        [JsonProperty("reporting")]
        public bool Reporting { get; set; }
    }
}
