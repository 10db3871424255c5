/*
 * RegistryUtils stores these as "OPEN", "PRINT" and "OPEN_PRINT", and falls back to OpenPreform.
 */
namespace LanlaZa.MiraVia.Integration.Infrastructure.Printing;

public enum PreFormAction
{
    OpenPreform = 0,
    PrintFile = 1,
    OpenAndPrint = 2,
}
