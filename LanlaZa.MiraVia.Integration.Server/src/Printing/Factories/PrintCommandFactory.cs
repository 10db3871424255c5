/*
 * Checks the arguments, turns them into print settings through the injected settings factory, and
 * wraps those settings together with the printer service, local API and tooltip into a
 * PrintCommand that can be executed later.
 */
using PelbenoAPI.BL;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing.Factories;
using LanlaZa.MiraVia.Integration.Server.Core;
using PriraVia.CommonCAD;

namespace LanlaZa.MiraVia.Integration.Server.Printing.Factories
{
  internal class PrintCommandFactory : IPrintCommandFactory
  {
    private readonly IPrinterService _printerService;
    private readonly IPrintSettingsFactory _printSettingsFactory;
    private readonly IPelbenoLocalAPI _localApi;
    private readonly INotifyTooltip _tooltip;


    public PrintCommandFactory(IPrinterService printerService,
                               IPrintSettingsFactory printSettingsFactory,
                               CommonCADLog logger,
                               IPelbenoLocalAPI localApi,
                               INotifyTooltip tooltip)
    {
      _printerService = printerService ?? throw new ArgumentNullException(nameof(printerService));
      _printSettingsFactory = printSettingsFactory ?? throw new ArgumentNullException(nameof(printSettingsFactory));
      _localApi = localApi ?? throw new ArgumentNullException(nameof(localApi));
      _tooltip = tooltip ?? throw new ArgumentNullException(nameof(tooltip));
    }

    /// <summary>
    /// A null, empty or whitespace targetPath throws ArgumentNullException here; printerName is not
    /// checked here, but the PrintSettings constructor used by PrintSettingsFactory rejects a blank
    /// one.
    /// </summary>
    public IPrintCommand CreatePrintCommand(string targetPath, string printerName, IList<IModel> models, Device printer)
    {
      if (string.IsNullOrWhiteSpace(targetPath))
      {
        throw new ArgumentNullException(nameof(targetPath));
      }

      ArgumentNullException.ThrowIfNull(models, nameof(models));
      ArgumentNullException.ThrowIfNull(printer, nameof(printer));

      // Settings are built before the command, so invalid settings fail here rather than at
      // execute time.
      var printSettings = _printSettingsFactory.CreatePrintSettings(targetPath, printerName, models, printer);
      // Every command built by this factory shares its one printer service, local API and tooltip
      // instances.
      return new PrintCommand(_printerService, _localApi, _tooltip, printSettings);
    }
  }
}
