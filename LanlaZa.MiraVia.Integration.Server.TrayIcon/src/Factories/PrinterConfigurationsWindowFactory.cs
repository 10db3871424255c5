using PriraVia.CommonCAD;

using LanlaZa.MiraVia.Integration.Server.TrayIcon.Server;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.PrinterConfigurations;
using PelbenoAPI.BL;
using LanlaZa.MiraVia.Integration.Infrastructure.Core;

namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Factories
{
    /// <summary>
    /// Represents a factory that builds the window for printer configurations while supplying
    /// it with the necessary depedencies.
    /// </summary>
    internal class PrinterConfigurationsWindowFactory : IPrinterConfigurationsWindowFactory
    {
        private readonly CommonCADLog _logger;
        private readonly IPelbenoLocalAPI _localApi;
        private readonly IPreformServerService _preformServerService;
        private readonly IConfigurationEditorWindowFactory _configurationEditorWindowFactory;

        /// <summary>
        /// Constructs new instance of <see cref="PrinterConfigurationsWindowFactory"/>
        /// while supplying all the necessary depedencies for it to function properly.
        /// </summary>
        /// <param name="logger">Logger that will be supplied to all menu items.</param>
        /// <param name="preformServerService">PreForm server instance that will be used.</param>
        /// <param name="editorWindowFactory">Factory used to create configuration editor windows.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown when any of the constructor supplied arguments are <see langword="null"/>.
        /// </exception>
        public PrinterConfigurationsWindowFactory(
            CommonCADLog logger,
            IPelbenoLocalAPI localApi,
            IPreformServerService preformServerService,
            IConfigurationEditorWindowFactory editorWindowFactory
        )
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _localApi = localApi ?? throw new ArgumentNullException(nameof(localApi));
            _preformServerService = preformServerService ?? throw new ArgumentNullException(nameof(preformServerService));
            _configurationEditorWindowFactory = editorWindowFactory ?? throw new ArgumentNullException(nameof(editorWindowFactory));
        }

        /// <inheritdoc/>
        public IPrinterConfigurationsViewModel CreateNewWindow()
        {
            // The port is read from the registry on every call and pushed to the shared local API
            // before the view model is built, so a changed port takes effect the next time a
            // window opens.
            ushort port = RegistryUtils.ServerPort;
            _localApi.SetAPIPort(port);

            // The view gets the editor factory so it can open editor windows itself. The view
            // model only receives the view and the local API.
            PrinterConfigurations view = new(_logger, _preformServerService, _configurationEditorWindowFactory);
            return new PrinterConfigurationsViewModel(view, _localApi);
        }

        public List<PrinterConfiguration> GetExistingConfigurations()
        {
            // Uses the static accessor, so no view or view model is created. The argument true
            // asks for locked configurations as well.
            return PrinterConfiguration.GetConfigurationsStatic(true);
        }
    }
}
