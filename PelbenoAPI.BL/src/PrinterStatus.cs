/*
 * Captures a printer's reported state: status, temperature, hopper and material levels, the
 * current print run, FormCell link and capability lists. Readiness, mixer state and platform
 * contents stay raw strings, so callers interpret them.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class PrinterStatus
    {
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("last_pinged_at")]
        public DateTime LastPingedAt { get; set; }
        /// <summary>
        /// Hopper level, material credit and hopper material are nullable, so a JSON null or
        /// missing key leaves null.
        /// </summary>
        [JsonProperty("hopper_level")]
        public int? HopperLevel { get; set; }
        [JsonProperty("material_credit")]
        public double? MaterialCredit { get; set; }
        [JsonProperty("hopper_material")]
        public string? HopperMaterial { get; set; }
        [JsonProperty("last_modified")]
        public DateTime LastModified { get; set; }
        [JsonProperty("current_temperature")]
        public double CurrentTemperature { get; set; }
        /// <summary>
        /// A null here means no run object came in the JSON; check it before reading layer or
        /// timing fields.
        /// </summary>
        [JsonProperty("current_print_run")]
        public CurrentPrintRun? CurrentPrintRun { get; set; }
        [JsonProperty("form_cell")]
        public FormCell FormCell { get; set; }
        [JsonProperty("last_printer_cooldown_started")]
        public DateTime? LastPrinterCooldownStarted { get; set; }
        /// <summary>
        /// Typed as object, so its shape is whatever Newtonsoft produces, such as a JArray or
        /// JObject.
        /// </summary>
        [JsonProperty("outer_boundary_offset_corrections")]
        public object OuterBoundaryOffsetCorrections { get; set; }
        [JsonProperty("build_platform_contents")]
        public string BuildPlatformContents { get; set; }
        [JsonProperty("tank_mixer_state")]
        public string TankMixerState { get; set; }
        [JsonProperty("ready_to_print")]
        public string ReadyToPrint { get; set; }
        [JsonProperty("printer_capabilities")]
        public List<string> PrinterCapabilities { get; set; }
        [JsonProperty("printernet_capabilities")]
        public List<string> PrinternetCapabilities { get; set; }
        [JsonProperty("camera_status")]
        public string CameraStatus { get; set; }
    }
}
