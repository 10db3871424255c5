/*
 * Records a print run's success value as a raw string, with the run reference and creation time.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class PrintRunSuccess
    {
        [JsonProperty("print_run")]
        public string PrintRun { get; set; }
        [JsonProperty("print_run_success")]
        public string PrintRunSuccessValue { get; set; }
        [JsonProperty("created_at")]
        public DateTime CreatedAt { get; set; }
    }
}
