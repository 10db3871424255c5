/*
 * Maps a tank record from JSON: serial, material, usage counters, heatmap strings, placement and
 * dates.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class Tank
    {
        [JsonProperty("serial")]
        public string Serial { get; set; }
        [JsonProperty("material")]
        public string? Material { get; set; }
        /// <summary>
        /// Print time is int milliseconds, so it can hold at most int.MaxValue, about 24.8 days of
        /// accumulated printing.
        /// </summary>
        [JsonProperty("print_time_ms")]
        public int PrintTimeMs { get; set; }
        /// <summary>
        /// LayersPrinted and LayerCount are separate JSON fields, and this class does not relate
        /// them.
        /// </summary>
        [JsonProperty("layers_printed")]
        public int LayersPrinted { get; set; }
        [JsonProperty("first_fill_date")]
        public DateTime FirstFillDate { get; set; }
        [JsonProperty("heatmap")]
        public string Heatmap { get; set; }
        [JsonProperty("heatmap_gif")]
        public string HeatmapGif { get; set; }
        [JsonProperty("display_name")]
        public string DisplayName { get; set; }
        [JsonProperty("layer_count")]
        public int LayerCount { get; set; }
        [JsonProperty("inside_printer")]
        public string InsidePrinter { get; set; }
        [JsonProperty("tank_type")]
        public string TankType { get; set; }
        [JsonProperty("connected_group")]
        public string ConnectedGroup { get; set; }
        [JsonProperty("created_at")]
        public DateTime CreatedAt { get; set; }
        /// <summary>
        /// Only this date is nullable; a missing first_fill_date or created_at leaves
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty("last_print_date")]
        public DateTime? LastPrintDate { get; set; }
    }
}
