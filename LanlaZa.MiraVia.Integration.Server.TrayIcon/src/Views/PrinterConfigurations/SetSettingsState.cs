namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.PrinterConfigurations
{
    /// <summary>
    /// The states IPrinterConfigurationsWindow.SetSettingsButtonState takes: Updating is pale red,
    /// Updated light green and Default plain.
    /// </summary>
    internal static class SetSettingsState
    {
        internal const int Default = 0;
        internal const int Updating = -1;
        internal const int Updated = 1;
    }
}
