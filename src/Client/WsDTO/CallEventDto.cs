/*
 * Maps one realtime websocket event onto plain properties for Newtonsoft, with CallData holding
 * the call details and CallContact describing each end of the call. Nothing here validates values,
 * so any string arrives as sent. Objects are only created by deserialization in
 * GotoWsClient.OnMessage, which drops a frame whose conversion throws.
 */
using Newtonsoft.Json;

namespace Device.Goto.Client.WsDTO
{
    /// <summary>
    /// Shape of one realtime websocket event. Unknown JSON fields are ignored by the default
    /// Newtonsoft settings, and missing ones stay null or default.
    /// </summary>
    public class CallEventDto
    {
        [JsonProperty("type")]
        public string Type { get; set; }
        [JsonProperty("subId")]
        public string SubId { get; set; }
        [JsonProperty("entityId")]
        public string EntityId { get; set; }
        [JsonProperty("oldId")]
        public string OldId { get; set; }
        [JsonProperty("newId")]
        public string NewId { get; set; }
        [JsonProperty("data")]
        public CallData Data { get; set; }
    }

    public class CallData
    {
        [JsonProperty("legId")]
        public string LegId { get; set; }
        /// <summary>
        /// Declared as a non-nullable long, so an absent field leaves 0, while an explicit JSON
        /// null makes Newtonsoft throw and the whole event is dropped.
        /// </summary>
        [JsonProperty("created")]
        public long Created { get; set; }
        [JsonProperty("participant")]
        public string Participant { get; set; }
        /// <summary>
        /// Null when the event omits the contact; Caller behaves the same.
        /// </summary>
        [JsonProperty("callee")]
        public CallContact Callee { get; set; }
        [JsonProperty("caller")]
        public CallContact Caller { get; set; }
        [JsonProperty("direction")]
        public string Direction { get; set; }
        [JsonProperty("state")]
        public string State { get; set; }
        [JsonProperty("ani")]
        public string Ani { get; set; }
        /// <summary>
        /// Declared as object, so Newtonsoft keeps each element as a JSON token rather than a typed
        /// value.
        /// </summary>
        [JsonProperty("recordings")]
        public object[] Recordings { get; set; }
        /// <summary>
        /// Absent in the JSON gives false, the same as an explicit false.
        /// </summary>
        [JsonProperty("isClickToCall")]
        public bool IsClickToCall { get; set; }
        [JsonProperty("originatorId")]
        public string OriginatorId { get; set; }
        [JsonProperty("originatorOrganizationId")]
        public string OriginatorOrganizationId { get; set; }
    }

    public class CallContact
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("number")]
        public string Number { get; set; }
    }
}
