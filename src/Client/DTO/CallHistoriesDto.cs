/*
 * Holds a call history list as Newtonsoft reads it: CallHistoriesDto wraps the items array, and
 * each CallHistoryDto carries one call's times, direction, parties, leg id and recording ids.
 */
using Device.Goto.Client.WsDTO;
using Newtonsoft.Json;
using System;

namespace Device.Goto.Client.DTO
{
    public class CallHistoriesDto
    {
        [JsonProperty("items")]
        public CallHistoryDto[] Items { get; set; }
    }

    public class CallHistoryDto
    {
        [JsonProperty("originatorId")]
        public string OriginatorId { get; set; }

        /// <summary>
        /// Nullable, so a missing or null answerTime stays null. StartTime works differently: a
        /// JSON null there makes Newtonsoft raise an error, and an absent key leaves
        /// default(DateTimeOffset).
        /// </summary>
        [JsonProperty("answerTime")]
        public DateTimeOffset? AnswerTime { get; set; }

        [JsonProperty("startTime")]
        public DateTimeOffset StartTime { get; set; }

        [JsonProperty("direction")]
        public string Direction { get; set; }

        [JsonProperty("duration")]
        public long Duration { get; set; }

        [JsonProperty("caller")]
        public CallContact Caller { get; set; }

        [JsonProperty("callee")]
        public CallContact Callee { get; set; }

        [JsonProperty("legId")]
        public string LegId { get; set; }

        [JsonProperty("recordingIds")]
        public string[] RecordingIds { get; set; }

        [JsonProperty("hangupCause")]
        public string HangupCause { get; set; }

        [JsonProperty("ownerPhoneNumber")]
        public string OwnerPhoneNumber { get; set; }
    }
}
