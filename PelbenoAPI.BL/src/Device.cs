/*
 * Describes one entry of a device listing: connection, queue and firmware state, attached
 * printers, consumable codes and live print progress. Several numeric and boolean readings are
 * nullable, so a JSON null for them deserializes instead of failing. IsOnline folds several of
 * these fields into one check, and ToString returns the Id so a device shows by its identifier in
 * logs or lists.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class Device
    {
        [JsonProperty("connection_type")]
        public string ConnectionType { get; set; }
        [JsonProperty("dashboard_group_id")]
        public string DashboardGroupId { get; set; }
        [JsonProperty("dashboard_queue_id")]
        public string DashboardQueueId { get; set; }
        [JsonProperty("firmware_version")]
        public string FirmwareVersion { get; set; }
        [JsonProperty("has_form_auto")]
        public bool HasFormAuto { get; set; }
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("is_connected")]
        public bool IsConnected { get; set; }
        [JsonProperty("printers")]
        public List<SimplePrinter> Printers { get; set; }
        [JsonProperty("product_name")]
        public string ProductName { get; set; }
        [JsonProperty("queue_paused")]
        public bool QueuePaused { get; set; }
        [JsonProperty("ready_to_print_now")]
        public bool ReadyToPrintNow { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("supported_machine_type_ids")]
        public List<string> SupportedMachineTypeIds { get; set; }
        [JsonProperty("cartridge_data")]
        public CartridgeData CartridgeData { get; set; }
        /// <summary>
        /// Unlike the int millisecond fields of CurrentPrintRun, this is a nullable double, so
        /// fractional or missing values fit.
        /// </summary>
        [JsonProperty("estimated_print_time_remaining_ms")]
        public double? EstimatedPrintTimeRemaining { get; set; }
        [JsonProperty("form_auto_status")]
        public string FormAutoStatus { get; set; }
        [JsonProperty("ip_address")]
        public string IpAddress { get; set; }
        [JsonProperty("is_remote_print_enabled")]
        public bool? IsRemotePrintEnabled { get; set; }
        [JsonProperty("tank_id")]
        public string TankId { get; set; }
        [JsonProperty("tank_material_code")]
        public string TankMaterialCode { get; set; }
        [JsonProperty("bed_temperature_c")]
        public double? BedTemperatureC { get; set; }
        [JsonProperty("cylinder_material_code")]
        public string CylinderMaterialCode { get; set; }
        [JsonProperty("cylinder_serial")]
        public string CylinderSerial { get; set; }
        [JsonProperty("powder_credit_g")]
        public int? PowderCreditG { get; set; }
        [JsonProperty("powder_level")]
        public string PowderLevel { get; set; }
        [JsonProperty("printer_material_code")]
        public string PrinterMaterialCode { get; set; }
        [JsonProperty("printing_guid")]
        public string PrintingGuid { get; set; }
        [JsonProperty("printing_layer")]
        public int? PrintingLayer { get; set; }

        /// <summary>
        /// True only when every condition holds: connected, ConnectionType not VIRTUAL, ProductName
        /// not Printer Group, a non-empty Id, and an IpAddress with non-whitespace text. For
        /// example, a connected device whose IpAddress is a single space counts as offline. The
        /// string comparisons are ordinal and case-sensitive, so a lower-case virtual passes the
        /// ConnectionType test.
        /// </summary>
        public bool IsOnline => IsConnected &&
                                ConnectionType != "VIRTUAL" &&
                                ProductName != "Printer Group" &&
                                !string.IsNullOrEmpty(Id) &&
                                !string.IsNullOrWhiteSpace(IpAddress);

        /// <summary>
        /// Returns Id as is, which is null for an entry that had no id.
        /// </summary>
        public override string ToString()
        {
            return this.Id;
        }
    }
}
