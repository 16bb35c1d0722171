/*
 * Plain JSON shapes for a line listing: an "items" array of lines, each carrying its id, name,
 * number, region, owning organization and primary flag.
 */
using Newtonsoft.Json;

namespace Device.Goto.Client.DTO
{
    public class ListLinesResponseDto
    {
        [JsonProperty("items")]
        public LineDto[] Items { get; set; }
    }

    public class LineDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("number")]
        public string Number { get; set; }
        [JsonProperty("organization")]
        public OrganizationDto Organization { get; set; }
        /// <summary>
        /// False when the key is absent, so a missing flag looks the same as an explicit false.
        /// </summary>
        [JsonProperty("primary")]
        public bool Primary { get; set; }
        [JsonProperty("region")]
        public string Region { get; set; }
    }

    public class OrganizationDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
