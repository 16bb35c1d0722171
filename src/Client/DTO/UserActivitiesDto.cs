/*
 * Wraps a JSON list of call activity records under an items key, and Json.NET reads each record
 * into UserActivityDto.
 */
using System;
using Newtonsoft.Json;

namespace Device.Goto.Client.DTO
{
    public class UserActivitiesDto
    {
        [JsonProperty("items")] public UserActivityDto[] Items { get; set; }
    }

    public class UserActivityDto
    {
        /// <summary>
        /// Nullable, so a null or missing answerTime stays null, whereas EndTime and StartTime fall
        /// back to default(DateTimeOffset) when absent.
        /// </summary>
        [JsonProperty("answerTime"   )] public DateTimeOffset? AnswerTime   { get; set; }
        [JsonProperty("endTime"      )] public DateTimeOffset  EndTime      { get; set; }
        [JsonProperty("startTime"    )] public DateTimeOffset  StartTime    { get; set; }
        [JsonProperty("direction"    )] public string          Direction    { get; set; }
        /// <summary>
        /// Disposition and Duration are kept as raw numbers.
        /// </summary>
        [JsonProperty("disposition"  )] public long            Disposition  { get; set; }
        [JsonProperty("duration"     )] public long            Duration     { get; set; }
        /// <summary>
        /// Caller and Callee reuse WsDTO.CallContact.
        /// </summary>
        [JsonProperty("caller"       )] public WsDTO.CallContact     Caller       { get; set; }
        [JsonProperty("callee"       )] public WsDTO.CallContact     Callee       { get; set; }
        [JsonProperty("legId"        )] public string          LegId        { get; set; }
        [JsonProperty("recordingIds" )] public string[]        RecordingIds { get; set; }
        [JsonProperty("queue"        )] public object          Queue        { get; set; }
    }
}
