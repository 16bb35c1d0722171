/*
 * Mirrors one outbound DID record in JSON, field for field, so Json.NET can read it into this
 * class and write it back under the same keys. Each property names its JSON key in a JsonProperty
 * attribute, so renaming a C# property leaves the wire format alone, while editing a key string
 * silently stops that field from mapping. Nested values the class does not model in detail are
 * typed object, and every flag is a plain bool.
 */
using Newtonsoft.Json;

namespace Device.Goto.Client.DTO
{
    public class OutboundDidDto
    {
        [JsonProperty("jrn"                      )] public string   Jrn                        { get; set; }
        [JsonProperty("securedResourceIdentity"  )] public string   SecuredResourceIdentity    { get; set; }
        [JsonProperty("number"                   )] public string   Number                     { get; set; }
        /// <summary>
        /// Typed object, so Json.NET fills it with whatever it builds for the incoming value: a
        /// JObject or JArray for nested JSON, a primitive for a scalar, or null.
        /// </summary>
        [JsonProperty("callerId"                 )] public object   CallerId                   { get; set; }
        /// <summary>
        /// The bool flags are non-nullable, so a missing key leaves them false, while an explicit
        /// JSON null fails deserialization.
        /// </summary>
        [JsonProperty("outboundRoutable"         )] public bool     OutboundRoutable           { get; set; }
        [JsonProperty("tollFree"                 )] public bool     TollFree                   { get; set; }
        [JsonProperty("active"                   )] public bool     Active                     { get; set; }
        [JsonProperty("name"                     )] public string   Name                       { get; set; }
        [JsonProperty("usePbxDefaultHoldMusicPlaylist")] public bool UsePbxDefaultHoldMusicPlaylist { get; set; }
        [JsonProperty("holdMusicPlaylist"        )] public object   HoldMusicPlaylist           { get; set; }
        /// <summary>
        /// The JSON key keeps its upper-case "ID" even though the property is spelled
        /// BlockCallerId, so the attribute string must stay as written.
        /// </summary>
        [JsonProperty("blockCallerID"            )] public bool     BlockCallerId              { get; set; }
        [JsonProperty("recordIncomingCalls"      )] public bool     RecordIncomingCalls        { get; set; }
        [JsonProperty("recordOutgoingCalls"      )] public bool     RecordOutgoingCalls        { get; set; }
        [JsonProperty("recordingAnnouncementIncoming")] public bool RecordingAnnouncementIncoming { get; set; }
        /// <summary>
        /// ToBeDeleted and ReadyToBeDeleted are separate keys, and nothing in this class keeps them
        /// consistent.
        /// </summary>
        [JsonProperty("toBeDeleted"              )] public bool     ToBeDeleted                { get; set; }
        [JsonProperty("action"                   )] public string   Action                     { get; set; }
        [JsonProperty("targetDid"                )] public object   TargetDid                  { get; set; }
        [JsonProperty("targetExtension"          )] public string   TargetExtension            { get; set; }
        /// <summary>
        /// Each array element is left as a raw Json.NET value, and the property is null, not empty,
        /// when the key is absent.
        /// </summary>
        [JsonProperty("didPermissions"           )] public object[] DidPermissions             { get; set; }
        [JsonProperty("chatQueueId"              )] public object   ChatQueueId                { get; set; }
        [JsonProperty("billingGroup"             )] public object   BillingGroup               { get; set; }
        /// <summary>
        /// These name and number strings are independent of TargetDid and TargetExtension, and
        /// nothing here keeps them in step.
        /// </summary>
        [JsonProperty("holdMusicPlaylistName"    )] public string   HoldMusicPlaylistName       { get; set; }
        [JsonProperty("targetDidName"            )] public string   TargetDidName               { get; set; }
        [JsonProperty("targetDidNumber"          )] public string   TargetDidNumber             { get; set; }
        [JsonProperty("targetExtensionName"      )] public string   TargetExtensionName         { get; set; }
        [JsonProperty("targetExtensionNumber"    )] public string   TargetExtensionNumber       { get; set; }
        [JsonProperty("sourcePeerName"           )] public string   SourcePeerName              { get; set; }
        [JsonProperty("supportsSms"              )] public bool     SupportsSms                { get; set; }
        [JsonProperty("supportsMms"              )] public bool     SupportsMms                { get; set; }
        /// <summary>
        /// Typed object, unlike the other name fields, which are strings.
        /// </summary>
        [JsonProperty("billingGroupName"         )] public object   BillingGroupName           { get; set; }
        [JsonProperty("readyToBeDeleted"         )] public bool     ReadyToBeDeleted           { get; set; }
        [JsonProperty("autoReply"                )] public object   AutoReply                  { get; set; }
        [JsonProperty("temporary"                )] public bool     Temporary                  { get; set; }
    }
}
