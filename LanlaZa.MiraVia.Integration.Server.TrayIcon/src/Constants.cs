/*
 * Shared constants for the tray icon: the timeout passed to ShowBalloonTip in NotifyTooltip, a
 * listening delay, a default printer placeholder name and two source application names.
 */
namespace LanlaZa.MiraVia.Integration.Server.TrayIcon
{
    internal static class Constants
    {
        internal const int BALLOON_TIP_TIMEOUT = 3000;
        internal const int LISTENING_DELAY = 5000;
        internal const string DEFAULT_PRINTER_NAME = "[DEFAULT_PRINTER]";

        internal class SourceApplicationNames
        {
            internal const string MODEL_BUILDER = "Model Builder Express";
            internal const string SPLINT = "Splint Studio/Automate Nightguard";
        }
    }
}
