/*
 * Identifies a group by string id and display name.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class Group
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
