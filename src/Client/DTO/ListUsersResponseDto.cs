/*
 * Plain JSON shape for a user listing: an "items" array whose entries carry only an id, name and
 * number.
 */
using Newtonsoft.Json;

namespace Device.Goto.Client.DTO
{
    public class ListUsersResponseDto
    {
        [JsonProperty("items")]
        public UserDto[] Items { get; set; }
    }

    public class UserDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("number")]
        public string Number { get; set; }
    }
}
