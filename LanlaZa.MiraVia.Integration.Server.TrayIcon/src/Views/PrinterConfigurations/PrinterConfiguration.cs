using System.Text.Json;
using System.Text.Json.Serialization;
using LanlaZa.MiraVia.Integration.Infrastructure.Core;
using PelbenoAPI.BL;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Preferences;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.PrinterConfigurations;
using System.Globalization;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.PrinterConfigurations;

/// <summary>
/// The Orientation of the object in build volume of the printer.
/// </summary>
public class Orientation
{
    /// <summary>
    /// The orientation of the rotation.
    /// </summary>
    public readonly ModelOrientation orientation;

    /// <summary>
    /// A custom angle of rotation.
    /// </summary>
    public readonly double customOrientation;

    /// <summary>
    /// Create an instans of the Orientation.
    /// </summary>
    /// <param name="orientation">The orientation of the rotation.</param>
    /// <param name="customOrientation">A custom angle of rotation.</param>
    [JsonConstructor]
    public Orientation(ModelOrientation orientation, double customOrientation = 0)
    {
        // The angle is checked only for Custom; for any other orientation it is forced to 0.
        this.orientation = orientation;

        if (orientation == ModelOrientation.Custom)
        {
            // Range is inclusive: -180 and 180 are accepted, while 180.5 throws.
            if (customOrientation > 180 || customOrientation < (-180))
            {
                throw new ArgumentException("Orientation out of range.", nameof(customOrientation));
            }
        }

        this.customOrientation = orientation == ModelOrientation.Custom ? customOrientation : 0;
    }

    /// <summary>
    /// Returns the correct vector for the ModelOrientation.
    /// </summary>
    /// <returns>A vector of Euler angles, or <see langword="null"/> when no rotation is set.</returns>
    internal Vector3? ToVector()
    {
        // The axis comes from the settings when called, not when constructed, so the same
        // orientation can map to a different vector after the settings change. An axis other than
        // X, Y or Z gives an all-zero vector.
        var axis = XmlSettings.CustomRotationAxis.ToUpper();
        return orientation switch
        {
            ModelOrientation.Custom => new Vector3()
            {
                X = axis == "X" ? customOrientation : 0,
                Y = axis == "Y" ? customOrientation : 0,
                Z = axis == "Z" ? customOrientation : 0,
            },
            ModelOrientation.Flat => new Vector3(),
            ModelOrientation.Vertical => new Vector3() { X = -90, Y = 0, Z = 0 },
            ModelOrientation.None => null,
            _ => null,
        };
    }
}

/// <summary>
/// This is a holder for all usefull data for the support generation in PreForm.
/// </summary>
public class SupportData
{
    public readonly RaftType raftType;
    public readonly bool raftLabel;
    public readonly double raftHeight;
    public readonly bool breakawaySupports;
    public readonly double density;
    public readonly double touchpointSize;
    public readonly bool internalSupports;
    public readonly bool isOffByDefault;

    /// <summary>
    /// Create an instans of the SupportData.
    /// </summary>
    /// <param name="raftType">The type of raft.</param>
    /// <param name="raftLabel">If a raft should be added with the label.</param>
    /// <param name="raftHeight">The height of the raft.</param>
    /// <param name="breakawaySupports">If supports should be breaking.</param>
    /// <param name="density">The support density.</param>
    /// <param name="touchpointSize">The size of the touch points.</param>
    /// <param name="internalSupports">If interanal supports should be generated.</param>
    [JsonConstructor]
    public SupportData(RaftType raftType, bool raftLabel, double raftHeight, bool breakawaySupports, double density, double touchpointSize, bool internalSupports, bool isOffByDefault)
    {
        this.raftType = raftType;
        this.raftLabel = raftLabel;
        this.raftHeight = raftHeight;
        this.breakawaySupports = breakawaySupports;
        this.density = density;
        this.touchpointSize = touchpointSize;
        this.internalSupports = internalSupports;
        this.isOffByDefault = isOffByDefault;
    }
}

public class PrinterConfiguration : INotifyPropertyChanged
{
    /// <summary>
    /// Stored in LayerThickness whenever the given value does not parse as a number.
    /// </summary>
    public const string ADAPTIVE_STR = "ADAPTIVE";

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// The Orientation of the object in build volume of the printer.
    /// </summary>
    public readonly Orientation? orientation;

    public readonly SupportData? supportData;

    private bool _isDefault;
    private bool _isValidPrinter;
    private bool _isPrinterTankEmpty;

    /// <summary>
    /// The Id is not serialized, so it has to be assigned again after loading.
    /// </summary>
    [JsonIgnore]
    public Guid Id { get; set; }

    [JsonPropertyName("printer")]
    public string Printer { get; }

    [JsonPropertyName("material")]
    public string Material { get; }

    [JsonPropertyName("sourceApplication")]
    public string SourceApplication { get; }

    [JsonPropertyName("template")]
    public string Preset { get; }

    [JsonPropertyName("name")]
    public string Name { get; }

    [JsonPropertyName("layerThickness")]
    public string LayerThickness { get; }

    [JsonPropertyName("printSetting")]
    public string PrintSetting { get; }

    [JsonPropertyName("isLocked")]
    public bool IsLocked { get; }

    [JsonPropertyName("isDefault")]
    public bool IsDefault
    {
        get => _isDefault;
        set
        {
            _isDefault = value;
            OnPropertyChanged();
        }
    }

    [JsonIgnore]
    public bool IsUnlocked => !IsLocked;

    [JsonIgnore]
    public bool IsValidPrinter
    {
        get => _isValidPrinter;
        set
        {
            _isValidPrinter = value;
            OnPropertyChanged();
        }
    }

    [JsonIgnore]
    public bool IsPrinterTankEmpty
    {
        get => _isPrinterTankEmpty;
        set
        {
            _isPrinterTankEmpty = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Defines a saved printer configuration.
    /// </summary>
    /// <param name="sourceApplication">The name of the source application that sent a print job.</param>
    /// <param name="printer">The printer model.</param>
    /// <param name="material">The material sort.</param>
    /// <param name="preset">The preset for the print settings.</param>
    /// <param name="layerThickness">The layer thickness in integer (Microns).</param>
    /// <param name="printSetting">Print setting (Quality, Speed).</param>
    /// <param name="orientation">The Orientation of the object in build volume of the printer.</param>
    /// <param name="supportData">The holder for the data for the generate support command.</param>
    /// <param name="isLocked">Defines if the configurations is locked from editing.</param>
    /// <param name="isDefault">Defines if the configurations is the default one.</param>
    /// <param name="name">The name of the configuration.</param>
    [JsonConstructor]
    public PrinterConfiguration(string sourceApplication, string printer, string material, string preset, string layerThickness, string printSetting, Orientation? orientation, SupportData? supportData, bool isLocked, bool isDefault, string name)
    {
        Printer = printer;
        Material = material;
        SourceApplication = sourceApplication;
        Preset = preset;

        // The value is normalized: "0.050" is stored as "0.05", while "auto" or an empty string
        // becomes ADAPTIVE. Parsing uses the invariant culture with no thousands separator, so
        // "0,05" does not parse and becomes ADAPTIVE.
        LayerThickness = double.TryParse(layerThickness, NumberStyles.Float, CultureInfo.InvariantCulture, out double result) ? result.ToString(CultureInfo.InvariantCulture) : ADAPTIVE_STR;

        PrintSetting = printSetting;
        this.orientation = orientation;
        this.supportData = supportData;
        IsLocked = isLocked;
        IsDefault = isDefault;
        Name = name;
        // These states are not serialized and always start as false; the owner sets them after
        // checking the printer.
        IsValidPrinter = false;
        IsPrinterTankEmpty = false;
    }

    /// <summary>
    /// Defines a saved printer configuration.
    /// </summary>
    /// <param name="sourceApplication">The name of the source application that sent a print job.</param>
    /// <param name="printer">The printer model.</param>
    /// <param name="material">The material sort.</param>
    /// <param name="preset">The preset for the print settings.</param>
    /// <param name="layerThickness">The layer thickness in double (Millimeters)</param>
    /// <param name="printSetting">Print setting (Quality, Speed).</param>
    /// <param name="orientation">The Orientation of the object in build volume of the printer.</param>
    /// <param name="supportData">The holder for the data for the generate support command.</param>
    /// <param name="isLocked">Defines if the configurations is locked from editing.</param>
    /// <param name="isDefault">Defines if the configurations is the default one.</param>
    /// <param name="name">The name of the configuration.</param>
    public PrinterConfiguration(string sourceApplication, string printer, string material, string preset, double layerThickness, string printSetting, Orientation? orientation, SupportData? supportData, bool isLocked, bool isDefault, string name)
        : this(sourceApplication, printer, material, preset, layerThickness.ToString(CultureInfo.InvariantCulture), printSetting, orientation, supportData, isLocked, isDefault, name)
    { }

    /// <summary>
    /// Returns false for ADAPTIVE, and value is then 0.
    /// </summary>
    public bool TryLayerThicknessAsDouble(out double value)
    {
        if (double.TryParse(LayerThickness, CultureInfo.InvariantCulture, out double result))
        {
            value = result;
            return true;
        }
        value = 0;
        return false;
    }

    /// <summary>
    /// Matches only the ADAPTIVE string or a double that is exactly equal. A numeric string such as
    /// "0.05" never matches, and neither does null.
    /// </summary>
    public bool SameLayerThicknessValue(object otherValue)
    {
        if (otherValue is not null)
        {
            if (otherValue is string str && str == ADAPTIVE_STR && LayerThickness == ADAPTIVE_STR)
            {
                return true;
            }
            if (otherValue is double dValue && TryLayerThicknessAsDouble(out double thickValue))
            {
                return dValue == thickValue;
            }
        }
        return false;
    }

    /// <summary>
    /// The base presets (when getLocked) followed by the configurations stored in the registry.
    /// </summary>
    public static List<PrinterConfiguration> GetConfigurationsStatic(bool getLocked = true)
    {
        var serializerOptions = new JsonSerializerOptions
        {
            IncludeFields = true
        };
        var configurations = new List<PrinterConfiguration>();
        var configurationJsons = RegistryUtils.ConfigurationJsons;

        if (getLocked)
        {
            var lockedDefaults = RegistryUtils.DefaultLockedPresets;
            // On a first run with no stored configurations and no locked-default record, every
            // base preset starts as default and their names become the locked-default record;
            // afterwards only names listed in that record are.
            bool lockedDefaultsFirstTime = configurationJsons.Count == 0 && lockedDefaults.Count == 0;
            var basePresets = XmlSettings.BasePresets;
            if (lockedDefaultsFirstTime)
            {
                RegistryUtils.DefaultLockedPresets = basePresets.Select(p => p.Name).ToList().AsReadOnly();
            }
            foreach (var pres in basePresets)
            {
                pres.IsDefault = lockedDefaultsFirstTime || lockedDefaults.Contains(pres.Name);
            }
            configurations.AddRange(basePresets);
        }

        foreach (var (id, json) in configurationJsons)
        {
            try
            {
                var configuration = JsonSerializer.Deserialize<PrinterConfiguration>(json, serializerOptions);
                // Locked entries are skipped here because locked presets come only from the
                // base preset list, so a stored locked copy would otherwise appear twice.
                if (configuration != null && !configuration.IsLocked)
                {
                    configuration.Id = id;
                    configurations.Add(configuration);
                }
            }
            catch (Exception)
            {
                // Ignored
            }
        }
        return configurations;
    }

    /// <summary>
    /// Lists show the configuration by its name.
    /// </summary>
    public override string ToString() => Name;

    private void OnPropertyChanged([CallerMemberName] string? name = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
