using Newtonsoft.Json;

namespace Device.Goto.Client.DTO
{
    /// <summary>
    /// Target is about 10 words for this file. The reply to AddLineSubscription, carrying only
    /// request_valid.
    /// </summary>
    public class AddSessionResponseDto
    {
        [JsonProperty("request_valid")]
        public bool RequestValid { get; set; }
    }
}
