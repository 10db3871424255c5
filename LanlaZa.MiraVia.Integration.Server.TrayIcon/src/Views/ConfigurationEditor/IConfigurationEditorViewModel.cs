using System.Windows.Controls;
using System.Windows.Input;

using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.Common;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.PrinterConfigurations;

namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.ConfigurationEditor
{
    /// <summary>
    /// The state bound to the editor. Each selection is an index into the dropdown lists, so it is
    /// only meaningful together with the lists loaded into the window.
    /// </summary>
    public interface IConfigurationEditorViewModel : IViewModel
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the source application index.
        /// </summary>
        int SourceApplicationIndex { get; set; }

        /// <summary>
        /// Gets or sets the printer index.
        /// </summary>
        int PrinterIndex { get; set; }

        /// <summary>
        /// Gets or sets the material index.
        /// </summary>
        int MaterialIndex { get; set; }

        /// <summary>
        /// Gets or sets the template index.
        /// </summary>
        int TemplateIndex { get; set; }

        /// <summary>
        /// Gets or sets the layer thickness index.
        /// </summary>
        int LayerThicknessIndex { get; set; }

        /// <summary>
        /// Gets or sets the print setting index.
        /// </summary>
        int PrintSettingIndex { get; set; }

        /// <summary>
        /// Gets or sets the orientation index.
        /// </summary>
        int OrientationIndex { get; set; }

        /// <summary>
        /// Gets or sets the custom orientation text.
        /// </summary>
        string CustomOrientation { get; set; }

        /// <summary>
        /// Gets or sets whether supports should automatically
        /// get generated when an object is placed.
        /// </summary>
        bool IsGenerateSupports { get; set; }

        /// <summary>
        /// Gets or sets the type of the raft.
        /// </summary>
        int RaftTypeIndex { get; set; }

        /// <summary>
        /// Gets or sets whether the automatic part labels should be written.
        /// </summary>
        bool IsRaftLabelEnabled { get; set; }

        /// <summary>
        /// Gets or sets whether supports should be fractured.
        /// </summary>
        bool IsBreakawaySupportsEnabled { get; set; }

        /// <summary>
        /// Gets or sets how much should the model be elevated
        /// above the raft.
        /// </summary>
        string HeightAboveRaft { get; set; }

        /// <summary>
        /// Gets or sets the density of the created supports.
        /// </summary>
        string Density { get; set; }

        /// <summary>
        /// Gets or sets the contact size of the created supports.
        /// </summary>
        string TouchpointSize { get; set; }

        /// <summary>
        /// Gets or sets whether internal supports should be generated.
        /// </summary>
        bool IsInternalSupportsEnabled { get; set; }

        /// <summary>
        /// Gets or sets the profile name.
        /// </summary>
        string ProfileName { get; set; }

        #endregion

        #region Public Properties (Events)

        /// <summary>
        /// Gets or sets the event handler for the custom orientation.
        /// </summary>
        TextChangedEventHandler CustomOrientationChanged { get; set; }

        /// <summary>
        /// Gets or sets the event handlwe for the height above raft value.
        /// </summary>
        TextChangedEventHandler HeightAboveRaftValueChanged { get; set; }

        /// <summary>
        /// Gets or sets the event handler for the density value.
        /// </summary>
        TextChangedEventHandler DensityChanged { get; set; }

        /// <summary>
        /// Gets or sets the event handler for the touchpoint size value.
        /// </summary>
        TextChangedEventHandler TouchpointSizeValueChanged { get; set; }

        /// <summary>
        /// Gets or sets the event handler for the profile name.
        /// </summary>
        TextChangedEventHandler ProfileNameChanged { get; set; }

        /// <summary>
        /// Gets or sets the command for discarding/cancelling profile created.
        /// </summary>
        ICommand CancelProfileCommand { get; set; }

        /// <summary>
        /// Gets or sets the command for saving the profile created.
        /// </summary>
        ICommand SaveProfileCommand { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Loads the supplied <paramref name="printerConfiguration"/> into the editor.
        /// </summary>
        /// <param name="printerConfiguration"></param>
        void LoadConfigIntoEditor(PrinterConfiguration printerConfiguration);

        #endregion
    }
}
