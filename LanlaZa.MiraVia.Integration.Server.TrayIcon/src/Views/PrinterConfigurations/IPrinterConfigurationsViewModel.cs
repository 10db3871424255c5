using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Media;

using LanlaZa.MiraVia.Integration.Server.TrayIcon.Server;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.Common;
using System.Windows.Controls;

using EventHandler = System.EventHandler;


namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.PrinterConfigurations
{
    /// <summary>
    /// The main printer configurations window. It holds the port and colour preferences together
    /// with the list of saved configurations.
    /// </summary>
    public interface IPrinterConfigurationsViewModel : IViewModel
    {
        #region Public Events

        /// <summary>
        /// Represents an event which occurs when the user elects to make changes to
        /// the <see cref="PICSettings"/> (e.g. switched their preferences to new values).
        /// </summary>
        event EventHandler<ServerSettingsEventArgs> PICSettingsUpdated;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the value of the PIC port preference.
        /// </summary>
        string PICPort { get; set; }

        /// <summary>
        /// Gets or sets the value of the <see cref="PICSettings.ListenOnStartup"/> preference.
        /// </summary>
        bool IsListenOnPort { get; set; }

        /// <summary>
        /// Gets or sets the value of the Pelbeno port preference.
        /// </summary>
        string PelbenoPort { get; set; }

        /// <summary>
        /// Gets or sets the value of the <see cref="PICSettings.SelectedPrinterColor"/> preference.
        /// </summary>
        Color SelectedPrinterColor { get; set; }

        /// <summary>
        /// Gets or sets the value of the <see cref="PICSettings.ValidPrinterColor"/> preference.
        /// </summary>
        Color ValidPrinterColor { get; set; }

        /// <summary>
        /// Gets or sets the value of the <see cref="PICSettings.EmptyPrinterColor"/> preference.
        /// </summary>
        Color EmptyPrinterColor { get; set; }

        /// <summary>
        /// Gets or sets the index of action being selected by the user when the seconds and minutes are up for
        /// updating the settings.
        /// </summary>
        int PreformActionIndex { get; set; }

        /// <summary>
        /// Gets or sets the value that shall happen when a user changes the PIC port preference.
        /// </summary>
        TextChangedEventHandler PICPortChanged { get; set; }

        /// <summary>
        /// Gets or sets the value that shall happen when a user changes the Pelbeno port preference.
        /// </summary>
        TextChangedEventHandler PelbenoPortChanged { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ICommand"/> that shall be executed when
        /// a user toggles the "Create Profile" button.
        /// </summary>
        ICommand CreateProfileCommand { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ICommand"/> that shall be executed when
        /// a user toggles the "Close" button.
        /// </summary>
        ICommand CloseCommand { get; set; }

        /// <summary>
        /// Gets or sets the command that shall be executed when
        /// a user selects the "Update Default Printers" button.
        /// </summary>
        ICommand UpdateDefaultPrintersCommand { get; set; }

        /// <summary>
        /// Gets or sets the command that shall be executed when
        /// a user selects the "Login" button.
        /// </summary>
        ICommand LoginCommand { get; set; }

        /// <summary>
        /// Gets or sets the command that shall be executed when 
        /// a user selects the "Update Settings" button.
        /// </summary>
        ICommand UpdateSettingsCommand { get; set; }

        /// <summary>
        /// Gets or sets items being displayed on the looks view.
        /// </summary>
        ObservableCollection<PrinterConfiguration>? ConfigurationItems { get; set; }

        /// <summary>
        /// Gets the default printers used for each source type.
        /// </summary>
        Dictionary<string, string> DefaultPrinters { get; }

        /// <summary>
        /// Indicates whether all of the services are working as expected including listening on the
        /// specified port, PreForm being opened and a base user with valid credentials was found.
        /// </summary>
        bool IsSuccessfullySetup { get; }

        #endregion

        #region Public Methods
        /// <summary>
        /// Finalizes the editing of configurations while supplying the <paramref name="data"/>
        /// to be included in the editing configurations dropdown on the main page.
        /// </summary>
        /// <param name="editedConfigId">Id of the configuration upon which the editing began.</param>
        /// <param name="data">New configuration.</param>
        public void ConfigurationEditingFinished(Guid? editedConfigId, PrinterConfiguration data);

        /// <summary>
        /// Marks or unmarks the given configuration as the default.
        /// </summary>
        public void SetIsDefault(PrinterConfiguration configuration, bool isDefault);

        /// <summary>
        /// Opens the given configuration for editing. The edit ends through
        /// ConfigurationEditingFinished with the same configuration's id.
        /// </summary>
        public void EditConfiguration(PrinterConfiguration configuration);

        public void DeleteConfiguration(PrinterConfiguration configuration);

        /// <summary>
        /// Locked configurations are included by default. Pass false to leave them out.
        /// </summary>
        public List<PrinterConfiguration> GetConfigurations(bool getLocked = true);
        #endregion
    }
}
