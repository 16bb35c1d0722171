/*
 * Receives a created session's JSON: Self and Subscriptions are parsed into Uri values, while Ws
 * stays a plain string.
 */
using Newtonsoft.Json;
using System;

namespace Device.Goto.Client.DTO
{
    public class CreateSessionDto
    {
        [JsonProperty("self")]
        public Uri Self { get; set; }

        [JsonProperty("ws")]
        public string Ws { get; set; }

        [JsonProperty("subscriptions")]
        public Uri Subscriptions { get; set; }
    }
}
