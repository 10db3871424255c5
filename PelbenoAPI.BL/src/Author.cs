/*
 * Holds an author record read from JSON; Id and Username are non-nullable, while first name, last
 * name and email are marked nullable.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class Author
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("username")]
        public string Username { get; set; }
        [JsonProperty("first_name")]
        public string? FirstName { get; set; }
        [JsonProperty("last_name")]
        public string? LastName { get; set; }
        [JsonProperty("email")]
        public string? Email { get; set; }
    }
}
