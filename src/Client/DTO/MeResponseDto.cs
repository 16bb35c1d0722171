/*
 * Plain Newtonsoft.Json shape for a SCIM-style user profile, with nested name, meta and email
 * records and a vendor extension object. The classes only map JSON keys to properties. Missing
 * keys leave references null and value types at their defaults.
 */
using Newtonsoft.Json;
using System;

namespace Device.Goto.Client.DTO
{
    public class MeDto
    {
        [JsonProperty("schemas")]
        public string[] Schemas { get; set; }
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("userName")]
        public string UserName { get; set; }
        [JsonProperty("displayName")]
        public string DisplayName { get; set; }
        [JsonProperty("locale")]
        public string Locale { get; set; }
        [JsonProperty("timezone")]
        public string Timezone { get; set; }
        [JsonProperty("name")]
        public Name Name { get; set; }
        [JsonProperty("meta")]
        public Meta Meta { get; set; }
        [JsonProperty("emails")]
        public Email[] Emails { get; set; }
        [JsonProperty("entitlements")]
        public string[] Entitlements { get; set; }
        /// <summary>
        /// The JSON key contains colons and dots, which a C# identifier cannot hold, so the
        /// attribute carries the literal key and the property uses a spelled-out name.
        /// </summary>
        [JsonProperty("urn:scim:schemas:extension:getgo:1.0")]
        public UrnScimSchemasExtensionGetgo10 UrnScimSchemasExtensionGetGo10 { get; set; }
    }

    public class Email
    {
        [JsonProperty("value")]
        public string Value { get; set; }
        [JsonProperty("type")]
        public string Type { get; set; }
        /// <summary>
        /// With several emails, this flag is the only field that marks one of them.
        /// </summary>
        [JsonProperty("primary")]
        public bool Primary { get; set; }
    }

    public class Meta
    {
        [JsonProperty("location")]
        public Uri Location { get; set; }
        /// <summary>
        /// A DateTimeOffset keeps the offset sent in the JSON. A missing key leaves it at
        /// default(DateTimeOffset) rather than null.
        /// </summary>
        [JsonProperty("created")]
        public DateTimeOffset Created { get; set; }
        [JsonProperty("errors")]
        public string[] Errors { get; set; }
    }

    public class Name
    {
        [JsonProperty("givenName")]
        public string GivenName { get; set; }
        [JsonProperty("familyName")]
        public string FamilyName { get; set; }
    }
}
