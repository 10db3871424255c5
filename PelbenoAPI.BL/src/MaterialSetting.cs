/*
 * Pairs a setting label with its SceneSettings; ToString renders the label, an arrow, then the
 * scene settings' own text.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class MaterialSetting
    {
        [JsonProperty("label")]
        public string Label { get; set; }
        [JsonProperty("scene_settings")]
        public SceneSettings SceneSettings { get; set; }

        public override string ToString()
        {
            return $"{this.Label} -> {this.SceneSettings}";
        }
    }
}
