/*
 * Builds the JSON for starting a call: the dial string, the auto-answer flag and, nested under
 * from, the line id.
 */
using Newtonsoft.Json;

namespace Device.Goto.Client.DTO
{
    public class InitiateCallDto
    {
        [JsonProperty("autoAnswer")]
        public bool AutoAnswer { get; set; }

        [JsonProperty("dialString")]
        public string DialString { get; set; }

        [JsonProperty("from")]
        public FromDto From { get; set; }
    }

    public class FromDto
    {
        [JsonProperty("lineId")]
        public string LineId { get; set; }
    }
}
