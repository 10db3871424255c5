/*
 * Identifies a printer by id and machine type id within a device's printer list.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class SimplePrinter
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("machine_type_id")]
        public string MachineTypeId { get; set; }
    }
}
