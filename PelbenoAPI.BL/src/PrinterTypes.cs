/*
 * Wraps the printer_types array; ToString reports how many entries PrinterTypesList holds, for
 * example Count = 3.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class PrinterTypes
    {
        [JsonProperty("printer_types")]
        public List<PrinterType> PrinterTypesList { get; set; }

        public override string ToString()
        {
            return $"Count = {this.PrinterTypesList.Count}";
        }
    }
}
