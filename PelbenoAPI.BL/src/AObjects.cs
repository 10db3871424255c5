using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    /// <summary>
    /// Represents a printer
    /// </summary>
    public class Printer
    {
        /// <summary>
        /// Serial
        /// </summary>
        [JsonProperty("serial")]
        public string Serial { get; set; }

        /// <summary>
        /// Alias
        /// </summary>
        [JsonProperty("alias")]
        public string Alias { get; set; }

        /// <summary>
        /// MachineTypeId
        /// </summary>
        [JsonProperty("machine_type_id")]
        public string MachineTypeId { get; set; }

        /// <summary>
        /// PrinterStatus
        /// </summary>
        [JsonProperty("printer_status")]
        public PrinterStatus PrinterStatus { get; set; }

        /// <summary>
        /// CartridgeStatus
        /// </summary>
        [JsonProperty("cartridge_status")]
        public CartridgeStatus CartridgeStatus { get; set; }

        /// <summary>
        /// TankStatus
        /// </summary>
        [JsonProperty("tank_status")]
        public TankStatus TankStatus { get; set; }

        /// <summary>
        /// Group
        /// </summary>
        [JsonProperty("group")]
        public Group Group { get; set; }

        /// <summary>
        /// PreviousPrintRun
        /// </summary>
        [JsonProperty("previous_print_run")]
        public PreviousPrintRun PreviousPrintRun { get; set; }

        /// <summary>
        /// FirmwareVersion
        /// </summary>
        [JsonProperty("firmware_version")]
        public string FirmwareVersion { get; set; }

        /// <summary>
        /// Location
        /// </summary>
        [JsonProperty("location")]
        public string Location { get; set; }

        /// <inheritdoc />
        public override string ToString()
        {
            // This returns null when Serial was not present in the JSON.
            return Serial;
        }
    }

    /// <summary>
    /// Represents a vector/position in 3d Space
    /// </summary>
    public class Vector3
    {
        /// <summary>
        /// X
        /// </summary>
        [JsonProperty("x")]
        public double X { get; set; }

        /// <summary>
        /// Y
        /// </summary>
        [JsonProperty("y")]
        public double Y { get; set; }

        /// <summary>
        /// Z
        /// </summary>
        [JsonProperty("z")]
        public double Z { get; set; }

        /// <inheritdoc />
        public override string ToString()
        {
            // The numbers use the current culture's format, so in some locales the decimal
            // separator is a comma, e.g. "(1,5, 2, 3)".
            return $"({X}, {Y}, {Z})";
        }
    }

    /// <summary>
    /// Resembles a 3d Bounding Box
    /// </summary>
    public class BoundingBox
    {
        /// <summary>
        /// MinCorner
        /// </summary>
        [JsonProperty("min_corner")]
        public Vector3 MinCorner { get; set; }

        /// <summary>
        /// MaxCorner
        /// </summary>
        [JsonProperty("max_corner")]
        public Vector3 MaxCorner { get; set; }

        /// <inheritdoc />
        public override string ToString()
        {
            // Both corners must be set, or the text shows empty slots, e.g. "(, )".
            return $"({MinCorner}, {MaxCorner})";
        }
    }

    /// <summary>
    /// Represents a 3d Mesh/3d Model
    /// </summary>
    public class Model
    {

        /// <summary>
        /// Id
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Position
        /// </summary>
        [JsonProperty("position")]
        public Vector3 Position { get; set; }

        /// <summary>
        /// Orientation
        /// </summary>
        [JsonProperty("orientation")]
        public Vector3 Orientation { get; set; }

        /// <summary>
        /// Scale
        /// </summary>
        [JsonProperty("scale")]
        public int Scale { get; set; }

        /// <summary>
        /// Units
        /// </summary>
        [JsonProperty("units")]
        public string Units { get; set; }

        /// <summary>
        /// BoundingBox
        /// </summary>
        [JsonProperty("bounding_box")]
        public BoundingBox BoundingBox { get; set; }

        /// <summary>
        /// OriginalFile
        /// </summary>
        [JsonProperty("original_file")]
        public string OriginalFile { get; set; }

        /// <summary>
        /// Visible
        /// </summary>
        [JsonProperty("visible")]
        public bool Visible { get; set; }

        /// <summary>
        /// HasSupports
        /// </summary>
        [JsonProperty("has_supports")]
        public bool HasSupports { get; set; }

        /// <summary>
        /// InBounds
        /// </summary>
        [JsonProperty("in_bounds")]
        public bool InBounds { get; set; }

        /// <summary>
        /// RawMeshHash
        /// </summary>
        [JsonProperty("raw_mesh_hash")]
        public string RawMeshHash { get; set; }

        /// <summary>
        /// CanonicalModelHash
        /// </summary>
        [JsonProperty("canonical_model_hash")]
        public string CanonicalModelHash { get; set; }

        /// <summary>
        /// Lock
        /// </summary>
        [JsonProperty("lock")]
        public string Lock { get; set; }

        /// <inheritdoc />
        public override string ToString()
        {
            // This returns null when Name was not present in the JSON.
            return Name;
        }
    }

    /// <summary>
    /// Represents the estimated used material
    /// </summary>
    public class MaterialUsage
    {
        /// <summary>
        /// Volume of used material
        /// </summary>
        [JsonProperty("volume_ml")]
        public double Volume { get; set; }

        /// <summary>
        /// Volume of used material for unsopported parts
        /// </summary>
        [JsonProperty("unsupported_volume_ml")]
        public double UnsupportedVolume { get; set; }

        /// <inheritdoc />
        public override string ToString()
        {
            // Formats as "volume (unsupported volume)", e.g. "12.5 (0.3)".
            return $"{Volume} ({UnsupportedVolume})";
        }
    }

    /// <summary>
    /// Scene responses, as we are not using the original File format, command would succeed, but also fail to generate anything, which is a Success with failed meta data
    /// </summary>
    public class SceneResponse
    {

        /// <summary>
        /// Models contained in the scene
        /// </summary>
        [JsonProperty("models")]
        public List<Model> Models { get; set; }

        /// <summary>
        /// The Used Settings
        /// </summary>
        [JsonProperty("scene_settings")]
        public SceneSettings SceneSettings { get; set; }

        /// <summary>
        /// The used/estimated material
        /// </summary>
        [JsonProperty("material_usage")]
        public MaterialUsage MaterialUsage { get; set; }

        /// <summary>
        /// How many layers/layer count, if none, we know the scene is not valid
        /// </summary>
        [JsonProperty("layer_count")]
        public int LayerCount { get; set; }


        /// <summary>
        /// Hand-written scenes can come back without failing yet with nothing generated, so success
        /// means at least one model, a non-zero layer count or a non-zero material volume. An
        /// all-empty response counts as failed. Models and MaterialUsage must be set, because a
        /// null in either makes this throw instead of returning false.
        /// </summary>
        [JsonIgnore]
        public bool Success => Models.Count > 0 || LayerCount != 0 || MaterialUsage.Volume != 0 || MaterialUsage.UnsupportedVolume != 0;

        /// <inheritdoc />
        public override string ToString()
        {
            // This reads MaterialUsage.Volume directly, so it has the same non-null requirement as
            // Success.
            return $"{((Success) ? "Success": "Failed")} -> layers: {LayerCount}, Volume: {MaterialUsage.Volume}";
        }
    }

    



    /// <summary>
    /// Base type accepted by GenerateSupportsAsync. Each subclass serializes a "models" field
    /// either as a list of model IDs or as the literal "ALL".
    /// </summary>
    public abstract class ASupportData
    {
        protected ASupportData()
        {
                
        }
    }
    /// <summary>
    /// Support tuning parameters shared by the parameterized variants. Values not assigned
    /// serialize as 0 or false rather than being omitted, because no null handling is declared
    /// here.
    /// </summary>
    public abstract class ASupportDataParams : ASupportData
    {
        /// <summary>
        /// This scales how densely supports are placed.
        /// </summary>
        [JsonProperty("density")]
        public double Density { get; set; }

        [JsonProperty("slope_multiplier")]
        public double SlopeMultiplier { get; set; }

        /// <summary>
        /// When true, supports are requested only at the minima.
        /// </summary>
        [JsonProperty("only_minima")]
        public bool OnlyMinima { get; set; }

        [JsonProperty("raft_type")]
        public string RaftType { get; set; }

        [JsonProperty("raft_label_enabled")]
        public bool RaftLabelEnabled { get; set; }

        /// <summary>
        /// Touchpoint diameter in millimetres.
        /// </summary>
        [JsonProperty("touchpoint_size_mm")]
        public double TouchpointSize { get; set; }

        [JsonProperty("internal_supports_enabled")]
        public bool InternalSupportsEnabled { get; set; }

        /// <summary>
        /// Raft thickness in millimetres.
        /// </summary>
        [JsonProperty("raft_thickness_mm")]
        public double RaftThickness { get; set; }

        /// <summary>
        /// Distance between the raft and the model, in millimetres.
        /// </summary>
        [JsonProperty("height_above_raft_mm")]
        public double HeightAboveRaft { get; set; }

        [JsonProperty("z_compression_correction_mm")]
        public double ZCompressionCorrection { get; set; }

        [JsonProperty("early_layer_merge_mm")]
        public double EarlyLayerMerge { get; set; }

        protected ASupportDataParams()
        {
                
        }
    }

    /// <summary>
    /// Adds the breakaway structure flag on top of the shared parameters. Only the "B" variants
    /// carry this field in their JSON.
    /// </summary>
    public abstract class ASupportDataBreakaway : ASupportDataParams
    {
        [JsonProperty("breakaway_structure_enabled")]
        public bool BreakawayStructureEnabled { get; set; }

        protected ASupportDataBreakaway()
        {
                
        }
    }

    /// <summary>
    /// Requests supports for specific models with default parameters. The list is stored as handed
    /// in, so later changes to the caller's list show up in what gets serialized.
    /// </summary>
    public class SupportDataModels : ASupportData
    {
        [JsonProperty("models")]
        public List<string> Models { get; set; }

        public SupportDataModels(List<string> models)
        {
            Models = models;
        }
    }

    /// <summary>
    /// This has a getter only, so "ALL" is fixed and cannot be overridden by deserialization or
    /// assignment.
    /// </summary>
    public class SupportDataAll : ASupportData
    {
        [JsonProperty("models")]
        public string Models { get; } = "ALL";
    }

    /// <summary>
    /// This Models list starts out null and must be filled with model IDs before the object is
    /// sent.
    /// </summary>
    public class SupportDataModelsParams : ASupportDataParams
    {
        [JsonProperty("models")]
        public List<string> Models { get; set; }
    }

    /// <summary>
    /// This stays settable, unlike SupportDataAll, so a caller could replace "ALL" with another
    /// value.
    /// </summary>
    public class SupportDataAllParams : ASupportDataParams
    {
        [JsonProperty("models")]
        public string Models { get; set; } = "ALL";
    }

    /// <summary>
    /// Breakaway variant that targets specific model IDs. Models starts out null.
    /// </summary>
    public class SupportDataModelsParamsB : ASupportDataBreakaway
    {
        [JsonProperty("models")]
        public List<string> Models { get; set; }
    }

    /// <summary>
    /// Breakaway variant that defaults to every model in the scene.
    /// </summary>
    public class SupportDataAllParamsB : ASupportDataBreakaway
    {
        [JsonProperty("models")]
        public string Models { get; set; } = "ALL";
    }

    /// <summary>
    /// Returned by PrintAsync. The JobId identifies the submitted job.
    /// </summary>
    public class PrintResponse
    {
        [JsonProperty("job_id")]
        public string JobId { get; set; }
    }
}
