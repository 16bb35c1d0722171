/*
 * Maps a line's full settings record from JSON, with DialPlan and Association as nested objects
 * read in the same pass. Newtonsoft fills each property from its attribute key. Keys missing from
 * the payload leave bool at false, long at 0 and references at null, so a false or null here can
 * mean either the sent value or an absent key. Properties typed object accept whatever JSON shape
 * arrives, and Newtonsoft stores them as JToken values.
 */
using Newtonsoft.Json;

namespace Device.Goto.Client.DTO
{
    public class LineExDto
    {
        [JsonProperty("jrn")]
        public string Jrn { get; set; }

        [JsonProperty("securedResourceIdentity")]
        public string SecuredResourceIdentity { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("extensionNumber")]
        public string ExtensionNumber { get; set; }

        [JsonProperty("omitFromAutomaticDirectories")]
        public bool OmitFromAutomaticDirectories { get; set; }

        [JsonProperty("omittedFromAutoAttendants")]
        public bool OmittedFromAutoAttendants { get; set; }

        /// <summary>
        /// Typed object, so Newtonsoft keeps this as a JToken or as null. For example, a string
        /// arrives as a JValue and an object as a JObject, so callers must check the shape before
        /// use.
        /// </summary>
        [JsonProperty("directoryNameSoundClip")]
        public object DirectoryNameSoundClip { get; set; }

        [JsonProperty("language")]
        public object Language { get; set; }

        [JsonProperty("extensionRegion")]
        public object ExtensionRegion { get; set; }

        /// <summary>
        /// Read as 64-bit counts; a missing key yields 0, not an error.
        /// </summary>
        [JsonProperty("primaryUsageCount")]
        public long PrimaryUsageCount { get; set; }

        [JsonProperty("totalUsageCount")]
        public long TotalUsageCount { get; set; }

        [JsonProperty("unavailableGreeting")]
        public bool UnavailableGreeting { get; set; }

        [JsonProperty("busyGreeting")]
        public bool BusyGreeting { get; set; }

        [JsonProperty("temporaryGreeting")]
        public bool TemporaryGreeting { get; set; }

        [JsonProperty("useStationLabelAsName")]
        public bool UseStationLabelAsName { get; set; }

        [JsonProperty("holdMusicPlaylist")]
        public object HoldMusicPlaylist { get; set; }

        [JsonProperty("usePbxDefaultHoldMusicPlaylist")]
        public bool UsePbxDefaultHoldMusicPlaylist { get; set; }

        /// <summary>
        /// Mapped independently of UsePbxOutboundDid below; nothing in this class decides which of
        /// the two applies.
        /// </summary>
        [JsonProperty("outboundDid")]
        public string OutboundDid { get; set; }

        [JsonProperty("usePbxOutboundDid")]
        public bool UsePbxOutboundDid { get; set; }

        [JsonProperty("localAreaCode")]
        public object LocalAreaCode { get; set; }

        [JsonProperty("usePbxLocalAreaCode")]
        public bool UsePbxLocalAreaCode { get; set; }

        /// <summary>
        /// Nested object read in the same deserialization pass; null when the key is missing or
        /// null.
        /// </summary>
        [JsonProperty("dialPlan")]
        public DialPlan DialPlan { get; set; }

        [JsonProperty("intercomEnabled")]
        public bool IntercomEnabled { get; set; }

        [JsonProperty("forwardCalls")]
        public bool ForwardCalls { get; set; }

        [JsonProperty("forwardingNumber")]
        public object ForwardingNumber { get; set; }

        [JsonProperty("ringback")]
        public string Ringback { get; set; }

        [JsonProperty("ringbackHoldMusicPlaylist")]
        public object RingbackHoldMusicPlaylist { get; set; }

        [JsonProperty("publishPresence")]
        public bool PublishPresence { get; set; }

        /// <summary>
        /// Null when voicemailBox is absent or null in the payload.
        /// </summary>
        [JsonProperty("voicemailBox")]
        public VoicemailBox VoicemailBox { get; set; }

        [JsonProperty("overrideVoicemailBox")]
        public bool OverrideVoicemailBox { get; set; }

        [JsonProperty("voicemailBoxOverrideTarget")]
        public object VoicemailBoxOverrideTarget { get; set; }

        [JsonProperty("recordIncomingCalls")]
        public bool RecordIncomingCalls { get; set; }

        [JsonProperty("recordOutgoingCalls")]
        public bool RecordOutgoingCalls { get; set; }

        [JsonProperty("interceptIncomingFaxes")]
        public bool InterceptIncomingFaxes { get; set; }

        [JsonProperty("useUsersEmailForIncomingFax")]
        public bool UseUsersEmailForIncomingFax { get; set; }

        [JsonProperty("incomingFaxDestinationEmailAddress")]
        public object IncomingFaxDestinationEmailAddress { get; set; }

        [JsonProperty("forwardIncomingFaxes")]
        public bool ForwardIncomingFaxes { get; set; }

        [JsonProperty("forwardOutgoingFaxes")]
        public bool ForwardOutgoingFaxes { get; set; }

        [JsonProperty("forwardFaxesNotificationEmail")]
        public object ForwardFaxesNotificationEmail { get; set; }

        [JsonProperty("sharedAppearance")]
        public bool SharedAppearance { get; set; }

        /// <summary>
        /// Elements are typed object, so each entry arrives as a JToken. An empty JSON array gives
        /// a zero-length array, and a missing key gives null.
        /// </summary>
        [JsonProperty("linePermissions")]
        public object[] LinePermissions { get; set; }

        /// <summary>
        /// Each entry carries its own UserJrn and LineJrn. The array may hold several entries, and
        /// nothing here limits how many have Primary set to true.
        /// </summary>
        [JsonProperty("associations")]
        public Association[] Associations { get; set; }
    }

    /// <summary>
    /// One associated record, with its name and email copied from the payload and the Primary flag
    /// read as sent.
    /// </summary>
    public class Association
    {
        [JsonProperty("jrn")]
        public string Jrn { get; set; }

        [JsonProperty("userJrn")]
        public string UserJrn { get; set; }

        [JsonProperty("lineJrn")]
        public string LineJrn { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        [JsonProperty("externalUserKey")]
        public string ExternalUserKey { get; set; }

        [JsonProperty("emailAddress")]
        public string EmailAddress { get; set; }

        [JsonProperty("primary")]
        public bool Primary { get; set; }
    }

    /// <summary>
    /// Groups the ring steps with the final and unavailable steps. RingSteps keeps the JSON array
    /// order, so a step's index matches its position in the payload.
    /// </summary>
    public class DialPlan
    {
        [JsonProperty("ringSteps")]
        public RingStep[] RingSteps { get; set; }

        [JsonProperty("finalStep")]
        public FinalStep FinalStep { get; set; }

        [JsonProperty("unavailableStep")]
        public UnavailableStep UnavailableStep { get; set; }
    }
}
