using Newtonsoft.Json;

namespace Device.Goto.Client.DTO
{
    /// <summary>
    /// The reply to AddLineSubscription, carrying only request_valid.
    /// </summary>
    public class AddSessionResponseDto
    {
        [JsonProperty("request_valid")]
        public bool RequestValid { get; set; }
    }
}
