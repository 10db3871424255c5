using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.PrinterConfigurations;

namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Factories
{
    /// <summary>
    /// Creates printer configuration windows and also lets callers read saved configurations
    /// without opening one.
    /// </summary>
    public interface IPrinterConfigurationsWindowFactory
    {
        /// <summary>
        /// Creates a new instance of <see cref="IPrinterConfigurationsViewModel"/>
        /// with its default values filled in.
        /// </summary>
        /// <returns>New instance of <see cref="IPrinterConfigurationsViewModel"/>.</returns>
        IPrinterConfigurationsViewModel CreateNewWindow();

        /// <summary>
        /// Gets existing configurations without creating a window.
        /// </summary>
        /// <returns>List of existing configurations.</returns>
        List<PrinterConfiguration> GetExistingConfigurations();
    }
}
