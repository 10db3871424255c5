/*
 * Holds a user record from JSON; unlike Author, Email is declared non-nullable, and only first and
 * last name are marked nullable.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class User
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
        public string Email { get; set; }
    }
}
