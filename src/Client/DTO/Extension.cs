/*
 * Maps an extension JSON object, including a nested Mailbox object and an array of Device records
 * that Newtonsoft.Json builds from the matching keys.
 */
using Newtonsoft.Json;

namespace Device.Goto.Client.DTO
{

    public class Extension
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("number")]
        public string Number { get; set; }

        [JsonProperty("mailbox")]
        public Mailbox Mailbox { get; set; }

        [JsonProperty("devices")]
        public Device[] Devices { get; set; }
    }
}
