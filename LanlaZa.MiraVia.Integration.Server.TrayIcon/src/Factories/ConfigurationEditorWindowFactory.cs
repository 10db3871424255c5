using PriraVia.CommonCAD;

using LanlaZa.MiraVia.Integration.Server.TrayIcon.Server;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.ConfigurationEditor;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.PrinterConfigurations;

namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Factories
{
    /// <summary>
    /// Represents a factory that builds the window for configuration editor
    /// while supplying it with the necessary depedencies.
    /// </summary>
    internal class ConfigurationEditorWindowFactory : IConfigurationEditorWindowFactory
    {
        private readonly CommonCADLog _logger;

        /// <summary>
        /// Constructs new instance of <see cref="ConfigurationEditorWindowFactory"/>
        /// with the given <paramref name="logger"/>.
        /// </summary>
        /// <param name="logger">Logger that will be used.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown when <paramref name="logger"/> is <see langword="null" />.
        /// </exception>
        public ConfigurationEditorWindowFactory(CommonCADLog logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <inheritdoc/>
        public IConfigurationEditorViewModel CreateNewWindow(IPrinterConfigurationsViewModel parentWindow, List<SourceApplicationSetting> printSettings, List<PrinterConfiguration> existingConfigurations)
        {
            // The view receives the existing configurations, while the view model receives the
            // print settings and the owning window.
            ConfigurationEditorWindow view = new(_logger, existingConfigurations);
            // Each call builds a fresh view and view model pair, and no instance is reused.
            return new ConfigurationEditorViewModel(view, parentWindow, printSettings);
        }
    }
}
