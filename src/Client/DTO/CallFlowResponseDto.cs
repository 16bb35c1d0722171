/*
 * Plain Newtonsoft.Json data shapes for call-flow steps: a ring step holding its settings and an
 * array of ring items, plus a final step and an unavailable step that each name a destination. The
 * classes hold no logic and do not reference one another except RingStep's item array, so the code
 * that reads them decides how steps combine. Properties typed object accept any JSON value,
 * including null, and are not converted, so readers must check the runtime type.
 */
using Newtonsoft.Json;

namespace Device.Goto.Client.DTO
{
    public class FinalStep
    {
        [JsonProperty("action")]
        public string Action { get; set; }
        [JsonProperty("extension")]
        public object Extension { get; set; }
        [JsonProperty("externalNumber")]
        public object ExternalNumber { get; set; }
    }

    public class RingStep
    {
        [JsonProperty("confirmPickup")]
        public bool ConfirmPickup { get; set; }
        [JsonProperty("announceCalls")]
        public bool AnnounceCalls { get; set; }
        [JsonProperty("screenCalls")]
        public bool ScreenCalls { get; set; }
        [JsonProperty("description")]
        public object Description { get; set; }
        [JsonProperty("passThruCallerId")]
        public bool PassThruCallerId { get; set; }
        [JsonProperty("callerIdType")]
        public string CallerIdType { get; set; }
        /// <summary>
        /// Read as a long. A missing key leaves it at 0, while a JSON null makes Newtonsoft throw,
        /// because a long cannot hold null.
        /// </summary>
        [JsonProperty("timeoutSeconds")]
        public long TimeoutSeconds { get; set; }
        /// <summary>
        /// Null rather than an empty array when the key is absent, so check for null before
        /// iterating.
        /// </summary>
        [JsonProperty("ringItems")]
        public RingItem[] RingItems { get; set; }
    }

    public class RingItem
    {
        [JsonProperty("destinationType")]
        public string DestinationType { get; set; }
        [JsonProperty("scheduleId")]
        public object ScheduleId { get; set; }
        [JsonProperty("line")]
        public string Line { get; set; }
        [JsonProperty("externalNumber")]
        public object ExternalNumber { get; set; }
    }

    public class UnavailableStep
    {
        [JsonProperty("destinationType")]
        public string DestinationType { get; set; }
        [JsonProperty("extension")]
        public object Extension { get; set; }
        [JsonProperty("externalNumber")]
        public object ExternalNumber { get; set; }
    }
}
