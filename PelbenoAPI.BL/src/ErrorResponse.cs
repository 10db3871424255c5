/*
 * Wraps the error object of an error JSON body and prints it through Error's own ToString.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class ErrorResponse
    {
        [JsonProperty("error")]
        public Error Error { get; set; }

        public override string ToString()
        {
            return this.Error.ToString();
        }
    }
}
