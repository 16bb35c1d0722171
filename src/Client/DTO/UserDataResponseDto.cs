/*
 * Models a response envelope split into data and meta, where data holds a user and the PBX
 * tenants, and each PBX lists its extensions, phone numbers, permissions and user info.
 */
using Newtonsoft.Json;

namespace Device.Goto.Client.DTO
{
    public class UserDataResponseDto
    {
        [JsonProperty("data")] public UserData Data { get; set; }
        [JsonProperty("meta")] public Meta     Meta { get; set; }
    }

    public class UserData
    {
        [JsonProperty("user"   )] public User    User    { get; set; }
        [JsonProperty("tenants")] public Tenants Tenants { get; set; }
    }

    public class Tenants
    {
        /// <summary>
        /// Null when the pbxes key is absent, so iterate only after a null check.
        /// </summary>
        [JsonProperty("pbxes")] public Pbx[] Pbxes { get; set; }
    }

    public class Pbx
    {
        [JsonProperty("domain"      )] public string      Domain       { get; set; }
        [JsonProperty("extensions"  )] public Extension[] Extensions   { get; set; }
        [JsonProperty("id"          )] public string      Id           { get; set; }
        [JsonProperty("name"        )] public string      Name         { get; set; }
        [JsonProperty("permissions" )] public Permissions Permissions  { get; set; }
        [JsonProperty("phoneNumbers")] public PhoneNumber[] PhoneNumbers { get; set; }
        /// <summary>
        /// A missing v5 key reads as false, since the property is a non-nullable bool.
        /// </summary>
        [JsonProperty("v5"          )] public bool        V5           { get; set; }
        [JsonProperty("userInfo"    )] public UserInfo    UserInfo     { get; set; }
        [JsonProperty("type"        )] public string      Type         { get; set; }
    }
}
