/*
 * Maps one device JSON object onto properties through Newtonsoft.Json, and each attribute fixes
 * the JSON key name, so renaming a property leaves the JSON format unchanged.
 */
using Newtonsoft.Json;

namespace Device.Goto.Client.DTO
{
    public class Device
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("lineAssignmentId")]
        public string LineAssignmentId { get; set; }

        [JsonProperty("macAddress")]
        public string MacAddress { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// If this key is missing, the value stays false, the same as an explicit false.
        /// </summary>
        [JsonProperty("mobile")]
        public bool Mobile { get; set; }

        [JsonProperty("presenceEnabled")]
        public bool PresenceEnabled { get; set; }

        [JsonProperty("sipUsername")]
        public string SipUsername { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }
    }
}
