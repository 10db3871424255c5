/*
 * Models one print run from JSON: identity, printer, status, timing, layer progress, material, the
 * consumables used, and nested note, thumbnail, user, group and success objects. Timing fields are
 * whole milliseconds held as int. Most nested objects are marked nullable, so a run without them
 * still deserializes. Cartridges, tank and cylinder are carried only as strings, not as the
 * Cartridge or Tank types of this namespace.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class CurrentPrintRun
    {
        [JsonProperty("guid")]
        public string Guid { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("printer")]
        public string Printer { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("using_open_mode")]
        public bool UsingOpenMode { get; set; }
        [JsonProperty("z_height_offset_mm")]
        public double ZHeightOffsetMm { get; set; }
        [JsonProperty("print_started_at")]
        public DateTime PrintStartedAt { get; set; }
        /// <summary>
        /// Non-nullable, so a missing finish time leaves DateTime.MinValue here rather than null,
        /// and a JSON null for it fails deserialization.
        /// </summary>
        [JsonProperty("print_finished_at")]
        public DateTime PrintFinishedAt { get; set; }
        [JsonProperty("layer_count")]
        public int LayerCount { get; set; }
        [JsonProperty("volume_ml")]
        public double VolumeMl { get; set; }
        [JsonProperty("material")]
        public string Material { get; set; }
        [JsonProperty("layer_thickness_mm")]
        public double LayerThicknessMm { get; set; }
        [JsonProperty("currently_printing_layer")]
        public int CurrentlyPrintingLayer { get; set; }
        /// <summary>
        /// The millisecond durations are int, so each can hold at most int.MaxValue, 2,147,483,647
        /// ms, about 24.8 days.
        /// </summary>
        [JsonProperty("estimated_duration_ms")]
        public int EstimatedDurationMs { get; set; }
        [JsonProperty("elapsed_duration_ms")]
        public int ElapsedDurationMs { get; set; }
        [JsonProperty("estimated_time_remaining_ms")]
        public int EstimatedTimeRemainingMs { get; set; }
        [JsonProperty("created_at")]
        public DateTime CreatedAt { get; set; }
        [JsonProperty("print_run_success")]
        public PrintRunSuccess? PrintRunSuccess { get; set; }
        [JsonProperty("firmware_version")]
        public string FirmwareVersion { get; set; }
        /// <summary>
        /// Holds a plain string, not a Cartridge object; FrontCartridge and BackCartridge below are
        /// strings in the same way.
        /// </summary>
        [JsonProperty("cartridge")]
        public string Cartridge { get; set; }
        [JsonProperty("front_cartridge")]
        public string FrontCartridge { get; set; }
        [JsonProperty("back_cartridge")]
        public string BackCartridge { get; set; }
        [JsonProperty("tank")]
        public string Tank { get; set; }
        [JsonProperty("cylinder")]
        public string Cylinder { get; set; }
        [JsonProperty("note")]
        public Note? Note { get; set; }
        [JsonProperty("print_thumbnail")]
        public PrintThumbnail? PrintThumbnail { get; set; }
        [JsonProperty("post_print_photo_url")]
        public string? PostPrintPhotoUrl { get; set; }
        [JsonProperty("user")]
        public User? User { get; set; }
        [JsonProperty("user_custom_label")]
        public string UserCustomLabel { get; set; }
        /// <summary>
        /// Declared non-nullable, unlike Note, User and the other nested objects, though a JSON
        /// null still leaves this reference null.
        /// </summary>
        [JsonProperty("group")]
        public Group Group { get; set; }
        [JsonProperty("adaptive_thickness")]
        public bool AdaptiveThickness { get; set; }
        [JsonProperty("message")]
        public string? Message { get; set; }
        [JsonProperty("print_job")]
        public string PrintJob { get; set; }
        [JsonProperty("material_name")]
        public string MaterialName { get; set; }
        [JsonProperty("print_settings_name")]
        public string PrintSettingsName { get; set; }
        [JsonProperty("print_settings_code")]
        public string PrintSettingsCode { get; set; }
        [JsonProperty("form_auto_serial")]
        public string? FormAutoSerial { get; set; }
        [JsonProperty("form_auto_fw_version")]
        public string? FormAutoFwVersion { get; set; }
        [JsonProperty("harvest_status")]
        public string? HarvestStatus { get; set; }
    }
}
