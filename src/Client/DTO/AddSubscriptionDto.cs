/*
 * Shapes the JSON body for adding a subscription. Newtonsoft maps each property to the key in its
 * attribute, and Entity nests a second object with its own id, type and account keys.
 */
using Newtonsoft.Json;

namespace Device.Goto.Client.DTO
{
    public class AddSubscriptionDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("entity")]
        public EntityDto Entity { get; set; }
    }

    public class EntityDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("account")]
        public string Account { get; set; }
    }
}
