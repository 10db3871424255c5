/*
 * Holds an error code and message from JSON; ToString joins them as code, colon, message, for
 * example 404: Not found.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class Error
    {
        [JsonProperty("code")]
        public string Code { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }

        public override string ToString()
        {
            return $"{this.Code}: {this.Message}";
        }
    }
}
