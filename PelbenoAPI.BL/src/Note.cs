/*
 * Holds a note on a print run with optional author and update time; the JSON key note maps to
 * NoteValue.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class Note
    {
        [JsonProperty("print_run")]
        public string PrintRun { get; set; }
        [JsonProperty("note")]
        public string NoteValue { get; set; }
        [JsonProperty("author")]
        public Author? Author { get; set; }
        [JsonProperty("updated_at")]
        public DateTime UpdatedAt { get; set; }
    }
}
