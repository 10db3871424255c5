/*
 * Holds the device list with the count reported beside it; Count comes from JSON and is not
 * computed from DeviceList, so the two can differ.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class Devices
    {
        [JsonProperty("count")]
        public int Count { get; set; }
        [JsonProperty("devices")]
        public List<Device> DeviceList { get; set; }

        public override string ToString()
        {
            return $"Count = {this.Count}";
        }
    }
}
