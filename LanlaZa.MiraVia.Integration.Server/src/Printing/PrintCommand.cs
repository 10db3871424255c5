/*
 * Command that prints its settings by calling the printer service's Print with the local API, the
 * tooltip and the action value from RegistryUtils.
 */
using PelbenoAPI.BL;
using LanlaZa.MiraVia.Integration.Infrastructure.Core;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;
using LanlaZa.MiraVia.Integration.Server.Core;

namespace LanlaZa.MiraVia.Integration.Server.Printing
{
  internal class PrintCommand : ABasePrintCommand
  {
    private readonly IPrinterService _printerService;
    private readonly IPelbenoLocalAPI _localApi;
    private readonly INotifyTooltip _tooltip;


    public PrintCommand(IPrinterService printerService,
                        IPelbenoLocalAPI localApi,
                        INotifyTooltip tooltip,
                        IPrintSettings printSettings) : base(printSettings)
    {
      _printerService = printerService ?? throw new ArgumentNullException(nameof(printerService));
      _localApi = localApi ?? throw new ArgumentNullException(nameof(localApi));
      _tooltip = tooltip ?? throw new ArgumentNullException(nameof(tooltip));
    }

    public override void Execute()
    {
      // RegistryUtils.PreformAction is read each time Execute runs, not when the command is built;
      // PrintSettings comes from the base class.
      _printerService.Print(_localApi, _tooltip, PrintSettings, RegistryUtils.PreformAction);
    }
  }
}
