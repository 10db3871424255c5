/*
 * Names a material by label and description and lists its per-setting scene settings; ToString
 * returns Label so lists show it directly.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class Material
    {
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("label")]
        public string Label { get; set; }
        [JsonProperty("material_settings")]
        public List<MaterialSetting> MaterialSettings { get; set; }

        public override string ToString()
        {
            return this.Label;
        }
    }
}
