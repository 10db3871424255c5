/*
 * Pairs a slot name with the cartridge in it and the slot's last change time; Cartridge is
 * nullable, so a status can name a slot with no cartridge record.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class CartridgeStatus
    {
        [JsonProperty("cartridge")]
        public Cartridge? Cartridge { get; set; }
        [JsonProperty("last_modified")]
        public DateTime LastModified { get; set; }
        [JsonProperty("cartridge_slot")]
        public string CartridgeSlot { get; set; }
    }
}
