/*
 * Maps a roles JSON object to three boolean role flags, and any key missing from the JSON leaves
 * its flag false.
 */
using Newtonsoft.Json;

namespace Device.Goto.Client.DTO
{
    public class Roles
    {
        [JsonProperty("platformAdmin")]
        public bool PlatformAdmin { get; set; }

        [JsonProperty("platformCustomerService")]
        public bool PlatformCustomerService { get; set; }

        [JsonProperty("viewAccount")]
        public bool ViewAccount { get; set; }
    }


}
