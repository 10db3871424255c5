/*
 * Holds two untyped object properties that Newtonsoft fills with whatever JSON value arrives.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class PreviousPrintRun
    {
        [JsonProperty("property1")]
        public object Property1 { get; set; }
        [JsonProperty("property2")]
        public object Property2 { get; set; }
    }
}
