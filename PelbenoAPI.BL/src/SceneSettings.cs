/*
 * Describes a scene's machine type, material code, print setting and layer thickness, with value
 * equality over all four. Layer thickness is stored as object because it holds either the text
 * ADAPTIVE or a number of millimetres.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class SceneSettings
    {
        /// <summary>
        /// Starts as ADAPTIVE, so a missing layer_thickness_mm keeps adaptive thickness.
        /// </summary>
        private object _layerThickness = "ADAPTIVE";
        
        [JsonProperty("layer_thickness_mm")]
        public object LayerThickness
        {
            get => this._layerThickness;
            set
            {
                switch (value)
                {
                    // ADAPTIVE and double values are stored unchanged.
                    case "ADAPTIVE":
                    case double:
                        this._layerThickness = value;
                        return;
                    // Any other string must parse in invariant culture, so 0.05 is stored as the
                    // double 0.05 and text such as thin throws InvalidOperationException.
                    case string str:
                        if (double.TryParse(str, System.Globalization.CultureInfo.InvariantCulture, out var layerThickness))
                        {
                            this._layerThickness = layerThickness;
                            return;
                        }
                        throw new InvalidOperationException("Invalid layer thickness value: " + value);
                    // Any other value, including null or a boolean, is rejected with the same
                    // exception.
                    default:
                        throw new InvalidOperationException("Invalid layer thickness value: " + value);
                }
            }
        }

        [JsonProperty("machine_type")]
        public string MachineType { get; set; }
        [JsonProperty("material_code")]
        public string MaterialCode { get; set; }
        [JsonProperty("print_setting")]
        public string PrintSetting { get; set; }

        /// <summary>
        /// Equal when the three strings match and LayerThickness matches by object.Equals, so
        /// ADAPTIVE equals ADAPTIVE and 0.1 equals 0.1, but a string never equals a double.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is SceneSettings settings)
                return this.MachineType == settings.MachineType &&
                       this.MaterialCode == settings.MaterialCode &&
                       this.PrintSetting == settings.PrintSetting &&
                       Equals(this.LayerThickness, settings.LayerThickness);
            return false;
        }

        public override int GetHashCode()
        {
            // Hashes the same four values that Equals compares, so equal settings give equal hash
            // codes.
            return HashCode.Combine(this.MachineType, this.MaterialCode, this.PrintSetting, this.LayerThickness);
        }

        public override string ToString()
        {
            // Appends mm even for ADAPTIVE, giving text such as A: B, C, ADAPTIVE mm.
            return $"{this.MachineType}: {this.MaterialCode}, {this.PrintSetting}, {this.LayerThickness} mm";
        }
    }
}
