/*
 * Plain Newtonsoft.Json shape for one voicemail box's settings: access rules, playback behaviour,
 * email and pager notification, and transcription. The class holds no logic, so rules that tie
 * fields together, such as whether an address field matters when its send flag is off, are not
 * enforced here. Properties typed object accept any JSON value, including null, without
 * conversion. Missing booleans read as false and the missing long reads as 0, so an absent key
 * cannot be told apart from an explicit false or zero.
 */
using Newtonsoft.Json;

namespace Device.Goto.Client.DTO
{
    public class VoicemailBox
    {
        [JsonProperty("jrn")]
        public string Jrn { get; set; }
        [JsonProperty("timeZone")]
        public object TimeZone { get; set; }
        /// <summary>
        /// Held as a plain string exactly as it appears in the JSON, and written back out unchanged
        /// if the object is serialized.
        /// </summary>
        [JsonProperty("password")]
        public string Password { get; set; }
        [JsonProperty("allowAccessWithoutPassword")]
        public bool AllowAccessWithoutPassword { get; set; }
        [JsonProperty("grantAccessToAssociatedUsers")]
        public bool GrantAccessToAssociatedUsers { get; set; }
        [JsonProperty("goToNextMessageAfterCommand")]
        public bool GoToNextMessageAfterCommand { get; set; }
        [JsonProperty("playMessageEnvelope")]
        public bool PlayMessageEnvelope { get; set; }
        [JsonProperty("sayMessageCallerId")]
        public bool SayMessageCallerId { get; set; }
        [JsonProperty("sayMessageDuration")]
        public bool SayMessageDuration { get; set; }
        /// <summary>
        /// A long counted in minutes. A missing key gives 0, and a JSON null throws during
        /// deserialization because the type is not nullable.
        /// </summary>
        [JsonProperty("sayMessageDurationThresholdMinutes")]
        public long SayMessageDurationThresholdMinutes { get; set; }
        [JsonProperty("allowMessageReview")]
        public bool AllowMessageReview { get; set; }
        [JsonProperty("allowEscapeToOperator")]
        public bool AllowEscapeToOperator { get; set; }
        /// <summary>
        /// Typed object, so whatever JSON value arrives is kept as is, and callers must check its
        /// runtime type before reading it as text or a number.
        /// </summary>
        [JsonProperty("operatorExtension")]
        public object OperatorExtension { get; set; }
        [JsonProperty("operatorExtensionName")]
        public object OperatorExtensionName { get; set; }
        [JsonProperty("sendEmailNotification")]
        public bool SendEmailNotification { get; set; }
        /// <summary>
        /// Sits next to the flag at 213, and nothing in this class decides which of the two
        /// addresses applies.
        /// </summary>
        [JsonProperty("emailNotificationEmailAddress")]
        public object EmailNotificationEmailAddress { get; set; }
        [JsonProperty("useUsersEmailAddressForEmailNotification")]
        public bool UseUsersEmailAddressForEmailNotification { get; set; }
        [JsonProperty("transcriptionEnabled")]
        public bool TranscriptionEnabled { get; set; }
        [JsonProperty("attachMessageToEmailNotification")]
        public bool AttachMessageToEmailNotification { get; set; }
        [JsonProperty("deleteMessageAfterEmailingNotification")]
        public bool DeleteMessageAfterEmailingNotification { get; set; }
        /// <summary>
        /// Free-form string, with no set of allowed values checked here.
        /// </summary>
        [JsonProperty("attachedMessageFormat")]
        public string AttachedMessageFormat { get; set; }
        [JsonProperty("sendPagerNotification")]
        public bool SendPagerNotification { get; set; }
        [JsonProperty("pagerNotificationEmailAddress")]
        public object PagerNotificationEmailAddress { get; set; }
        [JsonProperty("transcriptionLanguage")]
        public object TranscriptionLanguage { get; set; }
    }
}
