/*
 * Icon choices for tooltip messages, ranging from none to error.
 */
namespace LanlaZa.MiraVia.Integration.Server.Core;

public enum TooltipIcon
{
    None,
    Info,
    Warning,
    Error
}
