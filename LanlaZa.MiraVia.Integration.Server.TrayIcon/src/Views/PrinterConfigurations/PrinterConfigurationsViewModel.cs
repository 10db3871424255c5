/*
 * Backs the printer configuration window. It loads the stored printer configurations into a
 * bindable list, keeps the two port text boxes limited to ushort values, and writes configuration
 * edits, default flags, default printers and server settings through RegistryUtils. The
 * constructor first fills the window's default-printer dropdowns from the local API and only then
 * reads their selections, after which it loads and validates the configurations. Edits made in an
 * editor window come back through ConfigurationEditingFinished, which stores them and then updates
 * the list in place. Locked configurations are never stored as JSON; only their default flag is
 * saved, keyed by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using LanlaZa.MiraVia.Integration.Infrastructure.Core;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Server;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.Common;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Preferences;
using PelbenoAPI.BL;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.PrinterConfigurations
{
    internal class PrinterConfigurationsViewModel : AViewModel, IPrinterConfigurationsViewModel
    {
        private readonly IPrinterConfigurationsWindow _window;
        private readonly IPelbenoLocalAPI _localApi;
        /// <summary>
        /// IncludeFields makes System.Text.Json serialize public fields as well as properties;
        /// TryAddConfiguration and TrySetConfiguration share these options, so added and updated
        /// entries are stored in the same shape.
        /// </summary>
        private readonly JsonSerializerOptions _serializerOptions;
        /// <summary>
        /// Ports are kept as ushort values, and an empty box is stored as 0, so the string getters
        /// return "0" rather than "".
        /// </summary>
        private ushort _PICPort;
        private ushort _pelbenoPort;

        public event EventHandler<ServerSettingsEventArgs> PICSettingsUpdated;

        public TextChangedEventHandler PICPortChanged { get; set; }
        public TextChangedEventHandler PelbenoPortChanged { get; set; }

        /// <summary>
        /// Holds the last accepted text of each port box; the TextChanged handlers put it back when
        /// a typed value does not parse as a ushort.
        /// </summary>
        private string _previousPICPortText = "";
        private string _previousPelbenoPortText = "";

        public string PICPort
        {
            get => _PICPort.ToString();
            set
            {
                // Only text that parses as a ushort (0 to 65535), or empty text, is accepted;
                // passing null clears the window's invalid mark. Input such as "70000" or "abc"
                // leaves both the port and any invalid mark unchanged.
                if (ushort.TryParse(value, out ushort newValue) || value == "")
                {
                    _window.SetElementInvalidValue(InvalidTargetElement.PICPort, null);

                    if (value == "")
                        newValue = 0;
                    _previousPICPortText = newValue.ToString();
                    _PICPort = newValue;
                }
            }
        }

        public bool IsListenOnPort { get; set; }
        public System.Windows.Media.Color SelectedPrinterColor { get; set; }
        public System.Windows.Media.Color ValidPrinterColor { get; set; }
        public System.Windows.Media.Color EmptyPrinterColor { get; set; }
        /// <summary>
        /// Stored as an int for binding and cast to and from PreFormAction, when read here and when
        /// written in UpdateSettings.
        /// </summary>
        public int PreformActionIndex { get; set; }

        public string PelbenoPort
        {
            get => _pelbenoPort.ToString();
            set
            {
                if (ushort.TryParse(value, out ushort newValue) || value == "")
                {
                    _window.SetElementInvalidValue(InvalidTargetElement.PelbenoPort, null);

                    if (value == "")
                        newValue = 0;
                    _previousPelbenoPortText = newValue.ToString();
                    _pelbenoPort = newValue;
                }
            }
        }

        public ICommand CreateProfileCommand { get; set; }
        public ICommand CloseCommand { get; set; }
        public ICommand UpdateDefaultPrintersCommand { get; set; }
        public ICommand LoginCommand { get; set; }
        public ICommand UpdateSettingsCommand { get; set; }
        public ObservableCollection<PrinterConfiguration> ConfigurationItems { get; set; }
        public Dictionary<string, string> DefaultPrinters { get; private set; }

        /// <summary>
        /// Read from the window each time, and passed along in the PICSettingsUpdated event
        /// arguments.
        /// </summary>
        public bool IsSuccessfullySetup => _window.IsSuccessfullySetup;

        public PrinterConfigurationsViewModel(IPrinterConfigurationsWindow window, IPelbenoLocalAPI api) : base(window)
        {
            _window = window ?? throw new ArgumentNullException(nameof(window));
            _localApi = api ?? throw new ArgumentNullException(nameof(api));
            _serializerOptions = new JsonSerializerOptions
            {
                IncludeFields = true
            };
            // The dropdowns must be filled from the local API before GetDefaultPrinters reads
            // their current selections.
            _window.SetupDefaultPrinterDropdowns(_localApi);
            DefaultPrinters = _window.GetDefaultPrinters();
            PICPortChanged = new TextChangedEventHandler(PICPortChange);
            PelbenoPortChanged = new TextChangedEventHandler(PelbenoPortChange);
            IsListenOnPort = true;
            PreformActionIndex = (int)RegistryUtils.PreformAction;

            CreateProfileCommand = new CommonCommand(CreateProfile);
            CloseCommand = new CommonCommand(CloseWindow);
            UpdateDefaultPrintersCommand = new CommonCommand(UpdateDefaultPrinters);
            LoginCommand = new CommonCommand(Login);
            UpdateSettingsCommand = new CommonCommand(UpdateSettings);

            // GetConfigurations runs with getLocked left true, so locked configurations are listed
            // alongside editable ones.
            var configItems = new ObservableCollection<PrinterConfiguration>();
            foreach (var configuration in GetConfigurations())
            {
                configItems.Add(configuration);
            }
            ConfigurationItems = configItems;

            // Validation and color setup run only after ConfigurationItems is assigned, because
            // ValidateConfigurations receives that list.
            _window.ValidateConfigurations(ConfigurationItems);
            _window.SetupColors(false);
        }

        /// <summary>
        /// The loading stands in PrinterConfiguration, which Mono can load: this class's fields have
        /// WPF types, which Mono can't, so the print job reads the configurations from there.
        /// </summary>
        public static List<PrinterConfiguration> GetConfigurationsStatic(bool getLocked = true) => PrinterConfiguration.GetConfigurationsStatic(getLocked);

        public List<PrinterConfiguration> GetConfigurations(bool getLocked = true)
        {
            return GetConfigurationsStatic(getLocked);
        }

        /// <summary>
        /// The flag is set on the passed object even when it is not in ConfigurationItems, but it
        /// is stored only when the object is in the list. Making a configuration default clears and
        /// stores IsDefault on every other listed default with the same source application, printer
        /// and material. For example, if A and B share that triple and A is default, making B
        /// default turns A's flag off.
        /// </summary>
        public void SetIsDefault(PrinterConfiguration configuration, bool isDefault)
        {
            configuration.IsDefault = isDefault;
            if (ConfigurationItems.IndexOf(configuration) == -1)
            {
                return;
            }

            TrySetConfiguration(configuration);

            if (!isDefault)
            {
                return;
            }

            foreach (var item in ConfigurationItems)
            {
                if (item != configuration && item.IsDefault
                    && item.SourceApplication == configuration.SourceApplication
                    && item.Printer == configuration.Printer
                    && item.Material == configuration.Material)
                {
                    item.IsDefault = false;
                    TrySetConfiguration(item);
                }
            }
        }

        public void EditConfiguration(PrinterConfiguration configuration)
        {
            var newConfigurationWindow = _window.ShowNewConfigEditorWindow();
            newConfigurationWindow?.LoadConfigIntoEditor(configuration);
        }

        /// <summary>
        /// The configuration is removed from the list and from the registry only when Yes is
        /// chosen. The question text is passed as the caption, and the configuration details as the
        /// message.
        /// </summary>
        public void DeleteConfiguration(PrinterConfiguration configuration)
        {
            var promptConfigurationLines = $"Source application: \"{configuration.SourceApplication}\", Printer: \"{configuration.Printer}\", Material: \"{configuration.Material}\"";
            var result = MessageBox.Show(promptConfigurationLines, "Do you want to delete the \"" + configuration.Name + "\" configuration?", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                ConfigurationItems.Remove(configuration);
                RegistryUtils.TryDeleteConfiguration(configuration.Id);
            }
        }

        /// <summary>
        /// If the new text is non-empty and not a ushort, the box is reset to the last accepted
        /// text. For example, typing a digit that turns "6553" into "65536" restores "6553". The
        /// caret position is read before Text is reassigned and then written back.
        /// </summary>
        private void PelbenoPortChange(object sender, TextChangedEventArgs e)
        {
            var textbox = (TextBox)sender;
            var text = textbox.Text;

            if (text != "" && !ushort.TryParse(text, out ushort newValue))
            {
                int caretIndex = textbox.SelectionStart;
                textbox.Text = _previousPelbenoPortText;
                textbox.SelectionStart = caretIndex;
                return;
            }
            _previousPelbenoPortText = textbox.Text;
        }

        /// <summary>
        /// This handler applies the same revert-on-invalid rule to the PIC port box, using
        /// _previousPICPortText.
        /// </summary>
        private void PICPortChange(object sender, TextChangedEventArgs e)
        {
            var textbox = (TextBox)sender;
            var text = textbox.Text;

            if (text != "" && !ushort.TryParse(text, out ushort newValue))
            {
                int caretIndex = textbox.SelectionStart;
                textbox.Text = _previousPICPortText;
                textbox.SelectionStart = caretIndex;
                return;
            }
            _previousPICPortText = textbox.Text;
        }

        private void CreateProfile(object obj)
        {
            _window.ShowNewConfigEditorWindow();
        }

        /// <summary>
        /// Locked configurations are ignored. A null id marks a new configuration, which gets a
        /// fresh Guid, is stored, and is appended to the list. An edit keeps the original id, is
        /// stored, and replaces the list entry at the same index so bound views update in place. If
        /// no listed item has that id, the registry is still written but the list is left
        /// unchanged.
        /// </summary>
        public void ConfigurationEditingFinished(Guid? editedConfigId, PrinterConfiguration data)
        {
            if (data.IsLocked) return;

            if (!editedConfigId.HasValue) // isNew
            {
                data.Id = Guid.NewGuid();
                TryAddConfiguration(data, data.Id);
                ConfigurationItems.Add(data);
                _window.ValidateConfiguration(data);
            }
            else
            {
                data.Id = editedConfigId.Value;
                TrySetConfiguration(data);
                var config = ConfigurationItems.FirstOrDefault(c => c.Id == data.Id);
                if (config == null)
                    return;
                int indexInConfigItems = ConfigurationItems.IndexOf(config);
                ConfigurationItems[indexInConfigItems] = data;
                _window.ValidateConfiguration(data);
            }
        }

        private void CloseWindow(object obj)
        {
            _window.Close();
        }

        /// <summary>
        /// The selections are read from the window again, and all stored default printers are
        /// deleted before the new set is written, so printers that are no longer selected do not
        /// stay in the registry.
        /// </summary>
        private void UpdateDefaultPrinters(object obj)
        {
            DefaultPrinters = _window.GetDefaultPrinters();
            RegistryUtils.TryDeleteDefaultPrinters();
            RegistryUtils.TrySetDefaultPrinters(DefaultPrinters);
        }

        private void Login(object obj)
        {
            // Login runs on a thread-pool task and is not awaited, so the command returns at once.
            Task.Run(() => _window.Login(_localApi));
        }

        /// <summary>
        /// If validation fails, the button state is reset and the method returns before anything is
        /// written. Otherwise the server port goes to the registry and the local API, editor
        /// windows are closed, and the dropdowns and table are reloaded. The PIC port, the three
        /// colors as R, G, B, A bytes, and the action are then saved, the event carries the PIC
        /// port and listen flag, and the button is marked Updated.
        /// </summary>
        private void UpdateSettings(object obj)
        {
            if (!ValidateSettings())
            {
                _window.SetSettingsButtonState(SetSettingsState.Default);
                return;
            }
            _window.SetSettingsButtonState(SetSettingsState.Updating);

            // server settings
            RegistryUtils.ServerPort = _pelbenoPort;
            _localApi.SetAPIPort(_pelbenoPort);

            // configurations
            _window.CloseAllEditorWindows();
            _window.SetupDefaultPrinterDropdowns(_localApi);
            _window.RefreshConfigurationsTable();

            // PIC settings
            RegistryUtils.PICPort = _PICPort;
            Color selected = this.SelectedPrinterColor;
            Color valid = this.ValidPrinterColor;
            Color empty = this.EmptyPrinterColor;

            RegistryUtils.TrySetSelectedPrinterColor(selected.R, selected.G, selected.B, selected.A);
            RegistryUtils.TrySetValidPrinterColor(valid.R, valid.G, valid.B, valid.A);
            RegistryUtils.TrySetEmptyPrinterColor(empty.R, empty.G, empty.B, empty.A);
            RegistryUtils.PreformAction = (PreFormAction)PreformActionIndex;

            PICSettingsUpdated?.Invoke(this, new ServerSettingsEventArgs(new ServerSettings(_PICPort, IsListenOnPort), IsSuccessfullySetup));
            _window.SetSettingsButtonState(SetSettingsState.Updated);
        }

        /// <summary>
        /// Both port targets get a message that reads "Must be a number between 0 and 65535". Any
        /// other target gets null, which is the value the port setters use to clear the mark.
        /// </summary>
        private void SetInvalid(InvalidTargetElement invalidElement)
        {
            string message = invalidElement switch
            {
                InvalidTargetElement.PICPort => $"Must be a number between {ushort.MinValue} and {ushort.MaxValue}",
                InvalidTargetElement.PelbenoPort => $"Must be a number between {ushort.MinValue} and {ushort.MaxValue}",
                _ => null,
            };

            _window.SetElementInvalidValue(invalidElement, message);
        }

        /// <summary>
        /// Both checks always run, so both port boxes can be marked invalid at once instead of
        /// stopping at the first failure.
        /// </summary>
        private bool ValidateSettings()
        {
            bool validated = true;
            if (string.IsNullOrWhiteSpace(PICPort))
            {
                validated = false;
                SetInvalid(InvalidTargetElement.PICPort);
            }
            if (string.IsNullOrWhiteSpace(PelbenoPort))
            {
                validated = false;
                SetInvalid(InvalidTargetElement.PelbenoPort);
            }
            return validated;
        }

        /// <summary>
        /// Locked configurations are refused. Otherwise the configuration is serialized and stored,
        /// and the optional guid is passed through to RegistryUtils.
        /// </summary>
        private bool TryAddConfiguration(PrinterConfiguration configuration, Guid? guid = null)
        {
            if (configuration.IsLocked) return false;

            string configurationJson = JsonSerializer.Serialize(configuration, _serializerOptions);
            return RegistryUtils.TryAddConfigurationJson(configurationJson, guid);
        }

        /// <summary>
        /// For locked configurations only the default flag is stored, looked up by Name. All other
        /// configurations are stored as full JSON under their Id.
        /// </summary>
        private bool TrySetConfiguration(PrinterConfiguration configuration)
        {
            if (configuration.IsLocked)
            {
                return RegistryUtils.TrySetLockedConfigurationDefault(configuration.Name, configuration.IsDefault);
            }

            string configurationJson = JsonSerializer.Serialize(configuration, _serializerOptions);
            return RegistryUtils.TrySetConfigurationJson(configuration.Id, configurationJson);
        }
    }
}
