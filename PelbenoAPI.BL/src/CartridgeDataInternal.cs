/*
 * Carries a cartridge's original and estimated dispensed volumes as whole millilitres plus its
 * material code; the JSON keys keep a _mL suffix that the property names drop.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class CartridgeDataInternal
    {
        [JsonProperty("cartridgeEstimatedVolumeDispensed_mL")]
        public int CartridgeEstimatedVolumeDispensed { get; set; }
        [JsonProperty("cartridgeMaterialCode")]
        public string CartridgeMaterialCode { get; set; }
        [JsonProperty("cartridgeOriginalVolume_mL")]
        public int CartridgeOriginalVolume { get; set; }
    }
}
