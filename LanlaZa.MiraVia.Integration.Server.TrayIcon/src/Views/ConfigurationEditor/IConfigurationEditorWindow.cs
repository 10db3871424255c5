using System.Collections.Generic;

using PelbenoAPI.BL;

using LanlaZa.MiraVia.Integration.Server.TrayIcon.Server;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.Common;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.PrinterConfigurations;

namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.ConfigurationEditor
{
    /// <summary>
    /// Represents a window for editing and creating configurations.
    /// </summary>
    public interface IConfigurationEditorWindow : IWindow
    {
        /// <summary>
        /// Sets up all of the values that will be presented in the configuration editor dropdowns
        /// as well as pre-selecting the default values.
        /// </summary>
        /// <param name="printSettings">List of available print settings.</param>
        void SetupConfigurationDropdowns(List<SourceApplicationSetting> printSettings);

        /// <summary>
        /// Re-populates print settings (<paramref name="printSettings"/> property)
        /// because there is currently an issue with registering the application
        /// which causes the apllication port to be null.
        /// </summary>
        void UpdateConfigurationDropdowns();

        /// <summary>
        /// Gets all of the values currently presented in the configuration editor dropdowns.
        /// </summary>
        /// <returns>List of values for all dropdowns.</returns>
        PrinterDropdownValues GetDropdownValues();

        /// <summary>
        /// Toggles the visibility of custom orientation section depending on the passed parameter.
        /// </summary>
        /// <param name="show">Whether the section should be displayed.</param>
        void IsShowCustomOrientation(bool show);

        /// <summary>
        /// Toggles the visibility of support options section depending on the passed parameter.
        /// </summary>
        /// <param name="show">Whether the section should be displayed.</param>
        void IsShowSupportOptions(bool show);

        /// <summary>
        /// Toggles the visibility of height above raft section depending on the passed parameter.
        /// </summary>
        /// <param name="show">Whether the section should be displayed.</param>
        void IsShowHeightAboveRaft(bool show);

        /// <summary>
        /// Toggles the raft label section on/off depending on the passed parameter.
        /// </summary>
        /// <param name="enable">Whether the section is enabled (appearing active).</param>
        void IsEnableRaftLabel(bool enable);

        /// <summary>
        /// Decolors and displays <paramref name="message"/> for specified <paramref name="element"/>.
        /// </summary>
        /// <param name="element">Element that needs to be highlighted.</param>
        /// <param name="message">Message that explains why it's failing.</param>
        void SetElementInvalidValue(InvalidTargetElement element, string? message = null);

        /// <summary>
        /// Loads an already fully-specified <paramref name="configuration"/> into the creator window.
        /// </summary>
        /// <param name="configuration"><see cref="PrinterConfiguration"/> used to fill this configuration editor.</param>
        void LoadConfigIntoCreator(PrinterConfiguration configuration);

        /// <summary>
        /// Selects a preset by its position in the preset list shown in the editor.
        /// </summary>
        void LoadPreset(int presetIndex);

        /// <summary>
        /// Clears any preset that was applied earlier.
        /// </summary>
        void ClearPreset();
    }
}
