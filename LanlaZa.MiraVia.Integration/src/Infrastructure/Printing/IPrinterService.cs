/*
 * Contract for printing from a settings object through the local API, with a tooltip and a chosen
 * PreFormAction.
 */
using PelbenoAPI.BL;
using LanlaZa.MiraVia.Integration.Server.Core;

namespace LanlaZa.MiraVia.Integration.Infrastructure.Printing;

public interface IPrinterService
{
    public void Print(IPelbenoLocalAPI localApi, INotifyTooltip tooltip, IPrintSettings printSettings, PreFormAction preformAction);
}
