/*
 * Describes one printer type: build volume, label, available materials, and the machine type ids
 * and product names it supports; ToString returns Label.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class PrinterType
    {
        /// <summary>
        /// Whole millimetres in a list; the JSON decides how many values there are and in what
        /// order.
        /// </summary>
        [JsonProperty("build_volume_dimensions_mm")]
        public List<int> BuildVolumeDimensions { get; set; }
        [JsonProperty("label")]
        public string Label { get; set; }
        [JsonProperty("materials")]
        public List<Material> Materials { get; set; }
        [JsonProperty("supported_machine_type_ids")]
        public List<string> SupportedMachineTypeIds { get; set; }
        [JsonProperty("supported_product_names")]
        public List<string> SupportedProductNames { get; set; }

        public override string ToString()
        {
            return this.Label;
        }
    }
}
