/*
 * Builds print commands by asking a wrapped factory for the normal command and wrapping it in a
 * DebugPrintCommand. The new command shares this factory's logger, tooltip, PreForm service,
 * configuration window factory and support-data factory. These dependencies are captured once in
 * the constructor and reused for every command created.
 */
using LanlaZa.MiraVia.Integration.Infrastructure.Printing.Factories;
using LanlaZa.MiraVia.Integration.Server.Core;
using PriraVia.CommonCAD;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Factories;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Server;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;

namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Printing;

class DebugPrintCommandFactory : IPrintCommandFactory
{
    /// <summary>
    /// The Logger object.
    /// </summary>
    private readonly CommonCADLog _logger;

    /// <summary>
    /// The log tooltip object.
    /// </summary>
    private readonly INotifyTooltip _tooltip;

    /// <summary>
    /// The base print command factory.
    /// </summary>
    private readonly IPrintCommandFactory _printCommandFactory;

    /// <summary>
    /// The PreformServerService object.
    /// </summary>
    private readonly IPreformServerService _preformServerService;

    /// <summary>
    /// The PrinterConfigurationsWindow Factory object.
    /// </summary>
    private readonly IPrinterConfigurationsWindowFactory _configurationsWindowFactory;
    
    /// <summary>
    /// The Support Data Factory
    /// </summary>
    private readonly ISupportDataFactory _supportDataFactory;

    /// <summary>
    /// Each dependency is required; a null one throws ArgumentNullException naming the parameter.
    /// </summary>
    public DebugPrintCommandFactory(
        CommonCADLog logger,
        INotifyTooltip tooltip,
        IPrintCommandFactory printCommandFactory,
        IPreformServerService preformServerService, 
        IPrinterConfigurationsWindowFactory configurationsWindowFactory,
        ISupportDataFactory supportDataFactory)
    {
        _logger = logger ?? throw new ArgumentNullException(nameof (logger));
        _tooltip = tooltip ?? throw new ArgumentNullException(nameof (tooltip));
        _printCommandFactory = printCommandFactory ?? throw new ArgumentNullException(nameof (printCommandFactory));
        _preformServerService = preformServerService ?? throw new ArgumentNullException(nameof (preformServerService));
        _configurationsWindowFactory =
            configurationsWindowFactory ?? throw new ArgumentNullException(nameof (configurationsWindowFactory));
        _supportDataFactory = supportDataFactory ?? throw new ArgumentNullException(nameof(supportDataFactory));
    }

    /// <summary>
    /// Checks its arguments before delegating. A null or whitespace path or printer name throws an
    /// ArgumentException (ArgumentNullException for null), and null models or printer throw
    /// ArgumentNullException. The arguments go only to the wrapped factory; DebugPrintCommand
    /// receives just the base command and takes its PrintSettings from it.
    /// </summary>
    public IPrintCommand CreatePrintCommand(string targetPath, string printerName, IList<IModel> models, PelbenoAPI.BL.Device printer)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(targetPath);
        ArgumentException.ThrowIfNullOrWhiteSpace(printerName);
        ArgumentNullException.ThrowIfNull(models);
        ArgumentNullException.ThrowIfNull(printer);

        // An exception from the wrapped factory propagates, and no wrapper is created.
        var baseCommand = _printCommandFactory.CreatePrintCommand(targetPath, printerName, models, printer);

        return new DebugPrintCommand(
            _logger,
            _tooltip,
            baseCommand,
            _preformServerService,
            _configurationsWindowFactory,
            _supportDataFactory
        );
    }
}
