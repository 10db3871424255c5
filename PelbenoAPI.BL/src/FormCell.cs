/*
 * Holds a FormCell's serial, firmware, status and rotation as raw strings from JSON, with no
 * parsing.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class FormCell
    {
        [JsonProperty("serial")]
        public string Serial { get; set; }
        [JsonProperty("firmware_version")]
        public string FirmwareVersion { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("rotation")]
        public string Rotation { get; set; }
    }
}
