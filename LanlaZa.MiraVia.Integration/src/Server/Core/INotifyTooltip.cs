/*
 * Contract for showing a tooltip message with a title, text and icon.
 */
namespace LanlaZa.MiraVia.Integration.Server.Core;

public interface INotifyTooltip
{
    void Show(string title, string text, TooltipIcon icon);
}
