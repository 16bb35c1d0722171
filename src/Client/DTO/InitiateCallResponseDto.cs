/*
 * Reads a started call's id from the snake-case call_id key.
 */
using Newtonsoft.Json;

namespace Device.Goto.Client.DTO
{
    public class InitiateCallResponseDto
    {
        [JsonProperty("call_id")]
        public string CallId { get; set; }
    }
}
