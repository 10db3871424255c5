/*
 * Pairs a Tank record with the time its status was last modified.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class TankStatus
    {
        [JsonProperty("tank")]
        public Tank Tank { get; set; }
        [JsonProperty("last_modified")]
        public DateTime LastModified { get; set; }
    }
}
