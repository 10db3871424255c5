/*
 * Defines the XML shapes for preset and printer-setting data so XmlSerializer can map element and
 * attribute names onto properties. Each wrapper class (SourceApplications, PrintSettings,
 * BasePresets, TouchpointSizeDefaults) holds one list. The list's items appear as repeated child
 * elements directly under the wrapper, with no extra list element around them. BasePreset nests
 * one Orientation and one SupportData element beside its own attributes. Scalar values are stored
 * as attributes, so a bool or double attribute that is absent from the file reads back as false or
 * 0.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.PrinterConfigurations;

namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Preferences
{
    [XmlRoot(ElementName = "SourceApplication")]
    public class SourceApplication
    {
        /// <summary>
        /// Each Indication child element of a SourceApplication becomes one string in this list,
        /// kept in document order.
        /// </summary>
        [XmlElement(ElementName = "Indication")]
        public List<string> Indications { get; set; }
        [XmlAttribute(AttributeName = "Name")]
        public string Name { get; set; }
    }

    [XmlRoot(ElementName = "SourceApplications")]
    public class SourceApplications
    {
        [XmlElement(ElementName = "SourceApplication")]
        public List<SourceApplication> SourceApplicationList { get; set; }
    }

    /// <summary>
    /// Ties a source application name to a printer name and a material name, all stored as
    /// attributes on a single element.
    /// </summary>
    [XmlRoot(ElementName = "PrintSetting")]
    public class PrintSettingXml
    {
        [XmlAttribute(AttributeName = "SourceApplication")]
        public string SourceApplication { get; set; }
        [XmlAttribute(AttributeName = "PrinterName")]
        public string PrinterName { get; set; }
        [XmlAttribute(AttributeName = "MaterialName")]
        public string MaterialName { get; set; }
    }

    [XmlRoot(ElementName = "PrintSettings")]
    public class PrintSettings
    {
        [XmlElement(ElementName = "PrintSetting")]
        public List<PrintSettingXml> PrintSettingsList { get; set; }
    }

    [XmlRoot(ElementName = "Orientation")]
    public class XmlOrientation
    {
        /// <summary>
        /// The serializer reads and writes this value only under the exact attribute name given
        /// here, so a file must use that spelling for the value to load.
        /// </summary>
        [XmlAttribute(AttributeName = "Orientatiopn")]
        public string Orientation { get; set; }

        [XmlAttribute(AttributeName = "CustomOrientation")]
        public double CustomOrientation { get; set; }
    }

    [XmlRoot(ElementName = "SupportData")]
    public class XmlSupportData
    {
        [XmlAttribute(AttributeName = "IsOffByDefault")]
        public bool IsOffByDefault { get; set; }
        [XmlAttribute(AttributeName = "RaftType")]
        public string RaftType { get; set; }
        [XmlAttribute(AttributeName = "RaftLabel")]
        public bool RaftLabel { get; set; }
        [XmlAttribute(AttributeName = "RaftHeight")]
        public double RaftHeight { get; set; }
        [XmlAttribute(AttributeName = "BreakawaySupports")]
        public bool BreakawaySupports { get; set; }
        [XmlAttribute(AttributeName = "Density")]
        public double Density { get; set; }
        [XmlAttribute(AttributeName = "TouchpointSize")]
        public double TouchpointSize { get; set; }
        [XmlAttribute(AttributeName = "InternalSupports")]
        public bool InternalSupports { get; set; }
    }

    /// <summary>
    /// A preset names its source application, printer, material, print setting, layer thickness and
    /// preset as attributes. Orientation and support choices sit in nested elements, and each stays
    /// null when its element is missing from the file.
    /// </summary>
    [XmlRoot(ElementName = "BasePreset")]
    public class BasePreset
    {
        [XmlAttribute(AttributeName = "SourceApplication")]
        public string SourceApplication { get; set; }
        [XmlAttribute(AttributeName = "Printer")]
        public string Printer { get; set; }
        [XmlAttribute(AttributeName = "Material")]
        public string Material { get; set; }
        [XmlAttribute(AttributeName = "LayerThickness")]
        public double LayerThickness { get; set; }
        [XmlAttribute(AttributeName = "PrintSetting")]
        public string PrintSetting { get; set; }
        [XmlAttribute(AttributeName = "Preset")]
        public string Preset { get; set; }
        [XmlElement(ElementName = "Orientation")]
        public XmlOrientation Orientation { get; set; }
        [XmlElement(ElementName = "SupportData")]
        public XmlSupportData SupportData { get; set; }
        [XmlAttribute(AttributeName = "Name")]
        public string Name { get; set; }
    }

    [XmlRoot(ElementName = "BasePresets")]
    public class BasePresets
    {
        [XmlElement(ElementName = "BasePreset")]
        public List<BasePreset> BasePresetList { get; set; }
    }

    /// <summary>
    /// Maps one printer and material pair to a default touchpoint size.
    /// </summary>
    [XmlRoot(ElementName = "TouchpointSizeDefault")]
    public class TouchpointSizeDefault
    {
        [XmlAttribute(AttributeName = "Printer")]
        public string Printer { get; set; }
        [XmlAttribute(AttributeName = "Material")]
        public string Material { get; set; }
        [XmlAttribute(AttributeName = "DefaultSize")]
        public double DefaultSize { get; set; }

        /// <summary>
        /// Quotes the printer and material, then appends the size. For example, Printer P, Material
        /// M and DefaultSize 0.1 give ("P", "M"): 0.1. The number is formatted with the current
        /// culture, so some locales print 0,1.
        /// </summary>
        public override string ToString()
        {
            return $"(\"{Printer}\", \"{Material}\"): {DefaultSize}";
        }
    }

    [XmlRoot(ElementName = "TouchpointSizeDefaults")]
    public class TouchpointSizeDefaults
    {
        [XmlElement(ElementName = "TouchpointSizeDefault")]
        public List<TouchpointSizeDefault> TouchpointSizeDefaultList { get; set; }
    }
}
