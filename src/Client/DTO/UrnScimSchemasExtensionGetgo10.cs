/*
 * Describes a nested JSON object of user flags, login options, visibility settings and linked
 * accounts, which Json.NET reads into UrnScimSchemasExtensionGetgo10 and three small helper
 * classes.
 */
using System;
using Newtonsoft.Json;

namespace Device.Goto.Client.DTO
{
    public class UrnScimSchemasExtensionGetgo10
    {
        [JsonProperty("emailVerified"        )] public bool                    EmailVerified               { get; set; }
        /// <summary>
        /// Non-nullable, so a missing key leaves default(DateTimeOffset), while a JSON null fails
        /// deserialization.
        /// </summary>
        [JsonProperty("emailVerificationTime")] public DateTimeOffset          EmailVerificationTime       { get; set; }
        [JsonProperty("organizationMember"   )] public bool                    OrganizationMember          { get; set; }
        [JsonProperty("organizationDomainMember")] public bool                 OrganizationDomainMember    { get; set; }
        [JsonProperty("emailChangeAllowed"   )] public bool                    EmailChangeAllowed          { get; set; }
        [JsonProperty("passwordSet"          )] public bool                    PasswordSet                 { get; set; }
        [JsonProperty("supportExperience"    )] public string                  SupportExperience           { get; set; }
        [JsonProperty("unifiedAdmin"         )] public bool                    UnifiedAdmin                { get; set; }
        [JsonProperty("conflicted"           )] public bool                    Conflicted                  { get; set; }
        /// <summary>
        /// Nested objects stay null when their key is absent, so callers must check before reading
        /// LoginOptions or SocialGraphVisibility.
        /// </summary>
        [JsonProperty("loginOptions"         )] public LoginOptions            LoginOptions                { get; set; }
        [JsonProperty("socialGraphVisibility")] public SocialGraphVisibility   SocialGraphVisibility       { get; set; }
        /// <summary>
        /// Null rather than an empty array when the accounts key is missing.
        /// </summary>
        [JsonProperty("accounts"             )] public Account[]               Accounts                    { get; set; }
    }

    public class Account
    {
        [JsonProperty("value"       )] public string   Value        { get; set; }
        [JsonProperty("display"     )] public string   Display      { get; set; }
        /// <summary>
        /// Entitlements arrive as plain strings, and their values are not checked here.
        /// </summary>
        [JsonProperty("entitlements")] public string[] Entitlements { get; set; }
    }

    public class LoginOptions
    {
        [JsonProperty("password")] public bool Password { get; set; }
        [JsonProperty("saml"    )] public bool Saml     { get; set; }
        [JsonProperty("social"  )] public bool Social   { get; set; }
    }

    public class SocialGraphVisibility
    {
        /// <summary>
        /// This bool property shares its name with the Account class, so inside
        /// SocialGraphVisibility the bare name refers to the property.
        /// </summary>
        [JsonProperty("account"     )] public bool Account      { get; set; }
        [JsonProperty("organization")] public bool Organization { get; set; }
        [JsonProperty("generic"     )] public bool Generic      { get; set; }
    }
}
