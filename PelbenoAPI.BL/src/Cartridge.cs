/*
 * Maps a cartridge record from JSON: identity, material and type, volumes in millilitres, where it
 * is placed, and its creation and last print times.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class Cartridge
    {
        [JsonProperty("serial")]
        public string Serial { get; set; }
        [JsonProperty("material")]
        public string Material { get; set; }
        [JsonProperty("consumable_type")]
        public string ConsumableType { get; set; }
        [JsonProperty("initial_volume_ml")]
        public double InitialVolumeMl { get; set; }
        /// <summary>
        /// Initial and dispensed volumes are separate doubles; this class stores no remaining
        /// volume and does no arithmetic on them.
        /// </summary>
        [JsonProperty("volume_dispensed_ml")]
        public double VolumeDispensedMl { get; set; }
        [JsonProperty("display_name")]
        public string DisplayName { get; set; }
        [JsonProperty("is_empty")]
        public bool IsEmpty { get; set; }
        [JsonProperty("inside_printer")]
        public string InsidePrinter { get; set; }
        [JsonProperty("connected_group")]
        public string ConnectedGroup { get; set; }
        [JsonProperty("created_at")]
        public DateTime CreatedAt { get; set; }
        /// <summary>
        /// Only this date is nullable; a missing created_at leaves CreatedAt at DateTime.MinValue
        /// instead.
        /// </summary>
        [JsonProperty("last_print_date")]
        public DateTime? LastPrintDate { get; set; }
        [JsonProperty("machine_type_id")]
        public string MachineTypeId { get; set; }
    }
}
