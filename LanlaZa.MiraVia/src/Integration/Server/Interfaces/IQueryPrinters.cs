/*
 * Try-pattern contract that reports online printer types through the out array and returns whether
 * that succeeded.
 */
namespace LanlaZa.MiraVia.Integration.Server.Interfaces;

public interface IQueryPrinters
{
    bool TryGetOnlinePrinterTypes(out string[] printerTypes);
}
