using LanlaZa.MiraVia.Integration.Server.TrayIcon.Server;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.ConfigurationEditor;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.PrinterConfigurations;

namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Factories
{
    /// <summary>
    /// Represents a factory that builds the window for configuration editor.
    /// </summary>
    public interface IConfigurationEditorWindowFactory
    {
        /// <summary>
        /// Creates a new instance of <see cref="IConfigurationEditorViewModel"/>
        /// with its data context set to the created instance as well as setting its owner to
        /// the supplied <paramref name="parentWindow"/>. <paramref name="printSettings"/>
        /// are used to determine what the available print settings
        /// will be.
        /// </summary>
        /// <param name="parentWindow"><see cref="IPrinterConfigurationsViewModel"/> who shall own the newly created instance.</param>
        /// <param name="printSettings">Print settings used to populate the data.</param>
        /// <param name="existingConfigurations">Configurations that already exist.</param>
        /// <returns>New instance of <see cref="IConfigurationEditorViewModel"/>.</returns>
        IConfigurationEditorViewModel CreateNewWindow(IPrinterConfigurationsViewModel parentWindow, List<SourceApplicationSetting> printSettings, List<PrinterConfiguration> existingConfigurations);
    }
}
