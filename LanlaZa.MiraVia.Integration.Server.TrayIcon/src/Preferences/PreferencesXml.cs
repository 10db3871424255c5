/*
 * Reads PICApplicationSettings.xml from a Preferences folder beside this assembly into the PIC
 * object tree with XmlSerializer. XmlSettings.Load then turns that tree into static read-only
 * collections, which other code reads after Load has run. Base presets pass through ToPreset,
 * which maps orientation and raft text to enums and yields locked, non-default
 * PrinterConfiguration objects. ToBasePreset builds the same BasePreset shape from one
 * tab-separated text row instead of from XML.
 */
using System.Collections.ObjectModel;
using System.Reflection;
using System.Xml.Serialization;

using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.PrinterConfigurations;

namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Preferences
{
    /// <summary>
    /// XmlSerializer maps the root element PIC onto this class, and each property binds to the
    /// child element named in its attribute.
    /// </summary>
    [XmlRoot(ElementName = "PIC")]
    public class PIC
    {

        [XmlElement(ElementName = "SourceApplications")]
        public SourceApplications SourceApplications { get; set; }

        /// <summary>
        /// The element is matched exactly as spelled in the attribute, so the file must use that
        /// spelling and not the property name.
        /// </summary>
        [XmlElement(ElementName = "CustomRotationAxys")]
        public string CustomRotationAxis { get; set; }

        [XmlElement(ElementName = "PrintSettings")]
        public PrintSettings PrintSettings { get; set; }

        [XmlElement(ElementName = "BasePresets")]
        public BasePresets BasePresets { get; set; }

        [XmlElement(ElementName = "TouchpointSizeDefaults")]
        public TouchpointSizeDefaults TouchpointSizeDefaults { get; set; }
    }

    /// <summary>
    /// Immutable source application, printer and material triple built from each XML print setting;
    /// ToString joins the three with commas, e.g. "A, B, C".
    /// </summary>
    internal class PrintSetting
    {
        public readonly string sourceApplication;
        public readonly string printerName;
        public readonly string materialName;

        public PrintSetting(string sourceApplication, string printerName, string materialName)
        {
            this.sourceApplication = sourceApplication;
            this.printerName = printerName;
            this.materialName = materialName;
        }

        public override string ToString()
        {
            return $"{sourceApplication}, {printerName}, {materialName}";
        }
    }

    /// <summary>
    /// Static snapshot of the settings file; each property stays null until Load finds the file and
    /// reads it.
    /// </summary>
    internal static class XmlSettings
    {
        public static ReadOnlyDictionary<string, ReadOnlyCollection<string>> SourceApplications { get; private set; }
        public static string CustomRotationAxis { get; private set; }
        public static ReadOnlyCollection<PrintSetting> PrintSettings { get; private set; }
        public static ReadOnlyCollection<PrinterConfiguration> BasePresets { get; private set; }
        public static ReadOnlyCollection<TouchpointSizeDefault> TouchpointSizeDefaults { get; private set; }

        public static void Load()
        {
            var entryAssembly = Assembly.GetExecutingAssembly();
            var applicationSettingsFileName = "PICApplicationSettings.xml";

            // The path is the assembly's folder, then Preferences, then the file name, so the file
            // must ship next to the binary.
            var settingsPath = Path.Join(Path.GetDirectoryName(entryAssembly.Location), "Preferences", applicationSettingsFileName);

            // When the file is missing, nothing is assigned and the properties keep their earlier
            // values, which are null before any successful load.
            if (!File.Exists(settingsPath))
            {
                return;
            }

            var serializer = new XmlSerializer(typeof(PIC));
            
            using (StreamReader reader = new StreamReader(settingsPath))
            {
                // The as cast yields null instead of throwing when the result is not a PIC; each
                // property below then falls back to an empty collection, or to X for the axis.
                var value = serializer.Deserialize(reader) as PIC;

                // Only applications that have an Indications list become entries, keyed by name;
                // two entries with the same name make ToDictionary throw.
                SourceApplications =
                    value?
                        .SourceApplications
                        .SourceApplicationList
                        .Where(sa => sa.Indications != null)
                        .ToDictionary(
                            key => key.Name,
                            value => value.Indications.AsReadOnly()
                        ).AsReadOnly() ?? ReadOnlyDictionary<string, ReadOnlyCollection<string>>.Empty;

                // X is used both when the root is null and when the element is absent.
                CustomRotationAxis = value?.CustomRotationAxis ?? "X";

                PrintSettings = 
                    value?.PrintSettings.PrintSettingsList
                    .Select(ps => new PrintSetting(ps.SourceApplication, ps.PrinterName, ps.MaterialName))
                    .ToArray()
                    .AsReadOnly() ?? ReadOnlyCollection<PrintSetting>.Empty;

                // Load presets from file and convert them into proper objects.
                BasePresets =
                    value?.BasePresets.BasePresetList
                    .Select(ToPreset)
                    .ToArray()
                    .AsReadOnly() ?? ReadOnlyCollection<PrinterConfiguration>.Empty;

                TouchpointSizeDefaults = value?.TouchpointSizeDefaults.TouchpointSizeDefaultList.AsReadOnly() ?? ReadOnlyCollection<TouchpointSizeDefault>.Empty;
            }
        }

        /// <summary>
        /// Matching uses ToUpper, so case in the file does not matter; unknown text falls back to
        /// Flat, e.g. "vertical" gives Vertical and "tilted" gives Flat.
        /// </summary>
        static PrinterConfiguration ToPreset(BasePreset basePreset)
        {
            // Orientation.
            var modelOrientation = basePreset.Orientation.Orientation.ToUpper() switch
            {
                "FLAT"      => ModelOrientation.Flat,
                "VERTICAL"  => ModelOrientation.Vertical,
                "NONE"      => ModelOrientation.None,
                "CUSTOM"    => ModelOrientation.Custom,
                _           => ModelOrientation.Flat,
            };

            // The custom angle is kept only for Custom; e.g. Vertical with an angle of 15 stores
            // 0, while Custom with 15 stores 15.
            var orientation = new Orientation(
                modelOrientation,
                modelOrientation == ModelOrientation.Custom ? basePreset.Orientation.CustomOrientation : 0.0d
            );

            // Supports data.
            SupportData? supportData = null;

            var supportDataXml = basePreset.SupportData;
            // Without a SupportData element the preset carries null support data.
            if (supportDataXml is not null)
            {
                // Unknown raft text falls back to FullRaft, e.g. "mini_raft" gives MiniRaft.
                var raftType = supportDataXml.RaftType.ToUpper() switch
                {
                    "FULL_RAFT" => LanlaZa.MiraVia.Integration.Infrastructure.Printing.RaftType.FullRaft,
                    "MINI_RAFT" => LanlaZa.MiraVia.Integration.Infrastructure.Printing.RaftType.MiniRaft,
                    "NONE" => LanlaZa.MiraVia.Integration.Infrastructure.Printing.RaftType.None,
                    _ => LanlaZa.MiraVia.Integration.Infrastructure.Printing.RaftType.FullRaft,
                };

                // Raft height is forced to 0 when the orientation is None or there is no raft;
                // e.g. MINI_RAFT with height 5 and FLAT keeps 5, but NONE orientation gives 0.
                supportData = new SupportData(
                    raftType,
                    supportDataXml.RaftLabel,
                    modelOrientation == ModelOrientation.None || raftType == LanlaZa.MiraVia.Integration.Infrastructure.Printing.RaftType.None ? 0 : supportDataXml.RaftHeight,
                    supportDataXml.BreakawaySupports,
                    supportDataXml.Density,
                    supportDataXml.TouchpointSize,
                    supportDataXml.InternalSupports,
                    supportDataXml.IsOffByDefault
                );
            }

            // Presets from the file are always locked and never default.
            return new PrinterConfiguration(
                basePreset.SourceApplication,
                basePreset.Printer,
                basePreset.Material,
                basePreset.Preset,
                basePreset.LayerThickness,
                basePreset.PrintSetting,
                orientation,
                supportData,
                isLocked: true,
                isDefault: false,
                basePreset.Name
            );
        }

        static BasePreset ToBasePreset(string str)
        {
            // A row needs at least 14 tab-separated columns; a shorter row makes the indexing
            // throw IndexOutOfRangeException.
            var words = str.Split('\t');
            // Column 0 fills both Preset and Name, and numbers go through Double.Parse with the
            // current culture. "N/A" in column 7 gives an angle of 0. IGAZ in column 8 clears
            // IsOffByDefault, and in columns 10 and 13 it sets raft label and internal supports.
            // Spaces in the raft type become underscores, so "Mini raft" becomes MINI_RAFT for
            // ToPreset. Raft height is fixed at 5.0 and breakaway supports are off.
            return new BasePreset()
            {
                Preset = words[0],
                Name = words[0],
                Printer = words[1],
                SourceApplication = words[2],
                Material = words[3],
                LayerThickness = Double.Parse(words[4]),
                PrintSetting = words[5].ToUpper(),
                Orientation = new()
                {
                    Orientation = words[6].ToUpper(),
                    CustomOrientation = words[7] != "N/A" ? double.Parse(words[7]) : 0.0,
                },
                SupportData = new()
                {
                    IsOffByDefault = words[8] != "IGAZ",
                    RaftType = words[9].ToUpper().Replace(' ', '_'),
                    RaftLabel = words[10] == "IGAZ",
                    Density = Double.Parse(words[11]),
                    TouchpointSize = Double.Parse(words[12]),
                    InternalSupports = words[13] == "IGAZ",
                    RaftHeight = 5.0,
                    BreakawaySupports = false,
                },
            };
        }

        static BasePresets ToBasePresets()
        {
            var rows = new List<string>();

            return new()
            {
                BasePresetList = rows.Select(ToBasePreset).ToList(),
            };
        }
    }
}
