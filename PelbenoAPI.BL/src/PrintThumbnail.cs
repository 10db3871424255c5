/*
 * Carries an optional thumbnail string for a print run.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class PrintThumbnail
    {
        [JsonProperty("thumbnail")]
        public string? Thumbnail { get; set; }
    }
}
