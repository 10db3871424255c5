/*
 * Wraps one CartridgeDataInternal object as the payload of a device's cartridge data.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class CartridgeData
    {
        [JsonProperty("")]
        public CartridgeDataInternal Data { get; set; }
    }
}
