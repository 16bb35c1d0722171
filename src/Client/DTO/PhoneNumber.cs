/*
 * Maps a phone number JSON object to a dialstring plus call and SMS flags, each tied to its JSON
 * key.
 */
using Newtonsoft.Json;

namespace Device.Goto.Client.DTO
{

    public class PhoneNumber
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("dialstring")]
        public string Dialstring { get; set; }

        [JsonProperty("makeCalls")]
        public bool MakeCalls { get; set; }

        [JsonProperty("receiveCalls")]
        public bool ReceiveCalls { get; set; }

        /// <summary>
        /// The property name SendSms differs in case from the key sendSMS, and the attribute keeps
        /// the key exact.
        /// </summary>
        [JsonProperty("sendSMS")]
        public bool SendSms { get; set; }

        [JsonProperty("receiveSMS")]
        public bool ReceiveSms { get; set; }

        [JsonProperty("broadcastSms")]
        public bool BroadcastSms { get; set; }

        [JsonProperty("broadcastVoice")]
        public bool BroadcastVoice { get; set; }

    }
}
