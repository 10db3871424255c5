/*
 * A WPF window that edits printer integration settings. It reads ports and highlight colours from
 * the registry, falling back to built-in values, and builds one default-printer dropdown for each
 * printer type. It also checks saved printer configurations against the printers that are online.
 * When content renders, the settings tab is filled and the dropdowns are rebuilt.
 * SetupDefaultPrinterDropdowns asks the server service for printers and print settings, sets
 * IsSuccessfullySetup, then rebuilds. That flag decides whether editor windows open, whether
 * validation looks up printers, whether dropdowns get rows and whether the edit column shows.
 * Login reads credentials through the captured dispatcher and stores the access token.
 */
using PelbenoAPI.BL;
using PelbenoAPI.BL.Impl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using LanlaZa.MiraVia.Integration.Infrastructure.Core;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Factories;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Server;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.Common;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.ConfigurationEditor;
using PriraVia.CommonCAD;
using IWindow = LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.Common.IWindow;

namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.PrinterConfigurations;

public partial class PrinterConfigurations : IPrinterConfigurationsWindow
{
    /// <summary>
    /// Captured from the constructing thread so Login can read text boxes and recolour the login
    /// button through Invoke, whichever thread it runs on after its await.
    /// </summary>
    private readonly System.Windows.Threading.Dispatcher _dispatcher;
    private readonly CommonCADLog _logger;
    private readonly IPreformServerService _preformServerService;
    private readonly IConfigurationEditorWindowFactory _configurationEditorWindowFactory;

    /// <summary>
    /// Holds each control's border brush from before it was marked invalid. An entry exists only
    /// while that element is invalid, and it is removed when the error is cleared.
    /// </summary>
    private readonly Dictionary<InvalidTargetElement, Brush?> _validStyleValues;
    /// <summary>
    /// Tracks every editor window opened by ShowNewConfigEditorWindow so CloseAllEditorWindows can
    /// close them all together and then forget them.
    /// </summary>
    private readonly List<IConfigurationEditorViewModel> _configurationEditorWindows;

    /// <summary>
    /// Both lists are filled by SetupPrintSettings and stay null until then, or when setup fails;
    /// code that uses them checks IsSuccessfullySetup first.
    /// </summary>
    private List<SourceApplicationSetting>? _printSettings;
    private List<PelbenoAPI.BL.Device>? _printers;

    /// <summary>
    /// Maps each printer type label to the dropdown built for it. It is replaced on every rebuild
    /// and read by GetDefaultPrinters.
    /// </summary>
    private Dictionary<string, ComboBox> defaultPrintersPerType;

    private bool _isSuccessfullySetup;

    /// <summary>
    /// Only actions with an entry here appear in the PreForm action dropdown, in enum declaration
    /// order.
    /// </summary>
    private static readonly Dictionary<PreFormAction, string> _preformActionDescriptions = new()
    {
        [PreFormAction.OpenPreform] = "Open model in PreForm",
        [PreFormAction.PrintFile] = "Print model",
        [PreFormAction.OpenAndPrint] = "Open model in PreForm and print"
    };

    /// <summary>
    /// Each read builds a new brush from the view model's current colour, so later colour changes
    /// show up without caching.
    /// </summary>
    public Brush ValidPrinterBackgroundBrush => new SolidColorBrush(((IPrinterConfigurationsViewModel)DataContext).ValidPrinterColor);
    public Brush EmptyPrinterBackgroundBrush => new SolidColorBrush(((IPrinterConfigurationsViewModel)DataContext).EmptyPrinterColor);

    public bool IsSuccessfullySetup
    {
        get => _isSuccessfullySetup;
        // Besides storing the flag, the setter enables the create-configuration button only when
        // setup succeeded.
        private set
        {
            _isSuccessfullySetup = value;
            CreateConfigButton.IsEnabled = value;
        }
    }

    /// <summary>
    /// Throws ArgumentNullException for any missing dependency before the XAML is initialized.
    /// </summary>
    public PrinterConfigurations(
        CommonCADLog logger,
        IPreformServerService preformServerService,
        IConfigurationEditorWindowFactory editorWindowFactory)
    {
        _dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        _preformServerService = preformServerService ?? throw new ArgumentNullException(nameof(preformServerService));
        _configurationEditorWindowFactory = editorWindowFactory ?? throw new ArgumentNullException(nameof(editorWindowFactory));
        _validStyleValues = new Dictionary<InvalidTargetElement, Brush?>();
        _configurationEditorWindows = new List<IConfigurationEditorViewModel>();
        defaultPrintersPerType = new Dictionary<string, ComboBox>();

        InitializeComponent();
    }

    protected override void OnContentRendered(EventArgs e)
    {
        base.OnContentRendered(e);
        // The settings tab must be filled first, because SetupColors sets SelectedPrinterColor,
        // which the dropdown rebuild uses for its item style. Before setup succeeds, the rebuild
        // only clears the grid.
        SetupSettingsTabValues();
        SetupDefaultPrinterDropdownsPrivate();
    }

    /// <summary>
    /// Appends labels without clearing existing items, so each call adds another set.
    /// </summary>
    private void SetupPreformActionDropdown()
    {
        foreach (var item in Enum.GetValues<PreFormAction>().Where(_preformActionDescriptions.ContainsKey).Select(pa => _preformActionDescriptions[pa]).ToList())
        {
            PreformActionComboBox.Items.Add(item);
        }
    }

    /// <summary>
    /// Each of the three colours gets a built-in default and is then overridden by a registry value
    /// if one exists. The colour pickers are updated only when setupColorPickers is true. For
    /// example, with no stored valid colour, ValidPrinterColor stays opaque RGB 182,215,168.
    /// </summary>
    public void SetupColors(bool setupColorPickers)
    {
        var viewModel = (IPrinterConfigurationsViewModel)DataContext;

        viewModel.SelectedPrinterColor = Color.FromRgb(0, 150, 255);

        if (setupColorPickers)
        {
            SelectedPrinterColorValue.SelectedColor = viewModel.SelectedPrinterColor;
        }

        if (RegistryUtils.TryGetSelectedPrinterColor(out var red, out var green, out var blue, out var alpha))
        {
            viewModel.SelectedPrinterColor = Color.FromArgb(alpha, red, green, blue);

            if (setupColorPickers)
            {
                SelectedPrinterColorValue.SelectedColor = viewModel.SelectedPrinterColor;
            }
        }

        viewModel.ValidPrinterColor = Color.FromRgb(182, 215, 168);

        if (setupColorPickers)
        {
            ValidPrinterColorValue.SelectedColor = viewModel.ValidPrinterColor;
        }

        if (RegistryUtils.TryGetValidPrinterColor(out red, out green, out blue, out alpha))
        {
            viewModel.ValidPrinterColor = Color.FromArgb(alpha, red, green, blue);

            if (setupColorPickers)
            {
                ValidPrinterColorValue.SelectedColor = viewModel.ValidPrinterColor;
            }
        }

        viewModel.EmptyPrinterColor = Color.FromRgb(255, 229, 153);

        if (setupColorPickers)
        {
            EmptyPrinterColorValue.SelectedColor = viewModel.EmptyPrinterColor;
        }

        if (RegistryUtils.TryGetEmptyPrinterColor(out red, out green, out blue, out alpha))
        {
            viewModel.EmptyPrinterColor = Color.FromArgb(alpha, red, green, blue);

            if (setupColorPickers)
            {
                EmptyPrinterColorValue.SelectedColor = viewModel.EmptyPrinterColor;
            }
        }
    }

    /// <summary>
    /// Each port starts at a built-in default and is replaced by the registry value only when that
    /// value converts to a non-blank string. For example, with nothing stored, the PIC port box
    /// shows 30151.
    /// </summary>
    private void SetupSettingsTabValues()
    {
        var viewModel = (IPrinterConfigurationsViewModel)DataContext;

        viewModel.PICPort = 30151.ToString();
        PICPortValue.Text = viewModel.PICPort;

        if (RegistryUtils.TryGetPICPort(out var picPort))
        {
            if (!String.IsNullOrWhiteSpace(Convert.ToString(picPort)))
            {
                viewModel.PICPort = picPort.ToString();
                PICPortValue.Text = viewModel.PICPort;
            }
        }

        SetupColors(true);

        viewModel.PelbenoPort = 44388.ToString();
        PelbenoPortValue.Text = viewModel.PelbenoPort;

        if (RegistryUtils.TryGetServerPort(out var pelbenoPort))
        {
            if (!String.IsNullOrWhiteSpace(Convert.ToString(pelbenoPort)))
            {
                viewModel.PelbenoPort = pelbenoPort.ToString();
                PelbenoPortValue.Text = viewModel.PelbenoPort;
            }
        }

        // The action dropdown is filled after the ports and colours, as the last step of the
        // settings tab.
        SetupPreformActionDropdown();
    }

    /// <summary>
    /// Setup must run first: both the edit column visibility and the dropdown rebuild depend on
    /// IsSuccessfullySetup.
    /// </summary>
    public void SetupDefaultPrinterDropdowns(IPelbenoLocalAPI api)
    {
        SetupPrintSettings(api);
        UpdateConfigurationsTable();

        SetupDefaultPrinterDropdownsPrivate();
    }


    /// <summary>
    /// Edit buttons are shown only when setup succeeded, since editing needs the loaded print
    /// settings.
    /// </summary>
    public void UpdateConfigurationsTable()
    {
        EditButtonsConfigurationsColumn.Visibility = this.IsSuccessfullySetup ? Visibility.Visible : Visibility.Collapsed;
    }

    public void RefreshConfigurationsTable()
    {
        this.ConfigurationManagementGrid.Refresh();
    }

    /// <summary>
    /// A null message clears the error and restores the saved border; any other message paints the
    /// border red. Elements other than the two ports throw ArgumentException.
    /// </summary>
    public void SetElementInvalidValue(InvalidTargetElement element, string? message)
    {
        Control control = element switch
        {
            InvalidTargetElement.PICPort => PICPortValue,
            InvalidTargetElement.PelbenoPort => PelbenoPortValue,
            _ => throw new ArgumentException(null, nameof(element))
        };

        if (message == null)
        {
            if (_validStyleValues.TryGetValue(element, out var originalBorderBrush))
            {
                control.BorderBrush = originalBorderBrush;
                _validStyleValues.Remove(element);
            }
        }
        else
        {
            // The original brush is saved only the first time, so a second error message doesn't
            // overwrite it with the red brush.
            if (!_validStyleValues.ContainsKey(element))
            {
                // CloneCurrentValue keeps a copy of the brush's current value. The saved value may
                // be null if the control had no border brush.
                _validStyleValues[element] = control.BorderBrush?.CloneCurrentValue();
            }

            control.BorderBrush = new SolidColorBrush(Colors.Red);
        }

        // Setting the tooltip to null on the clear path also removes the old error text.
        control.ToolTip = message;
    }

    /// <summary>
    /// Returns null without opening anything when setup failed. Otherwise it passes the loaded
    /// print settings and the view model's configurations to the new editor.
    /// </summary>
    public IConfigurationEditorViewModel? ShowNewConfigEditorWindow()
    {
        if (IsSuccessfullySetup == false)
        {
            return null;
        }

        var viewModel = (IPrinterConfigurationsViewModel)DataContext;

        var window = _configurationEditorWindowFactory.CreateNewWindow(viewModel, _printSettings, viewModel.GetConfigurations(true));

        _configurationEditorWindows.Add(window);
            
        window.Show();

        return window;
    }

    public void CloseAllEditorWindows()
    {
        foreach (var editorWindow in _configurationEditorWindows)
        {
            editorWindow.Close();
        }

        _configurationEditorWindows.Clear();
    }

    /// <summary>
    /// Returns true only when the API reports success. A failed response or any exception turns the
    /// login button red and returns false without touching the registry. On success the token is
    /// wrapped in a SecureString, saved to the registry and the button turns green.
    /// </summary>
    public async Task<bool> Login(IPelbenoLocalAPI localApi)
    {
        var isSuccessfullyLoggedIn = false;

        SecureString? accessToken = null;

        try
        {
            // Both text boxes are read on the dispatcher thread and converted to SecureString
            // through NetworkCredential before the call.
            var response = await localApi.LoginAsync(
                new NetworkCredential("", _dispatcher.Invoke(() => UsernameValue.Text)).SecurePassword,
                new NetworkCredential("", _dispatcher.Invoke(() => PasswordValue.Text)).SecurePassword);

            if (response.IsSuccessfullyLoggedIn)
            {
                accessToken = new NetworkCredential("", response.AccessToken).SecurePassword;
                isSuccessfullyLoggedIn = true;
            }
            else
            {
                _dispatcher.Invoke(() => LoginButton.Foreground = new SolidColorBrush(Color.FromRgb(255, 0, 0)));
                return false;
            }
        }
        catch (Exception)
        {
            _dispatcher.Invoke(() => LoginButton.Foreground = new SolidColorBrush(Color.FromRgb(255, 0, 0)));
            return false;
        }

        if (accessToken != null)
        {
            RegistryUtils.TrySetLocalAccessToken(accessToken);
        }

        _dispatcher.Invoke(() => LoginButton.Foreground = new SolidColorBrush(Color.FromRgb(0, 255, 0)));
        return isSuccessfullyLoggedIn;
    }

    /// <summary>
    /// Index 0 is the "NONE" placeholder, so only types with a real printer chosen are returned.
    /// For example, A3 set to printer X and B1 left at NONE gives {A3: X}.
    /// </summary>
    public Dictionary<string, string> GetDefaultPrinters()
    {
        return (from p in this.defaultPrintersPerType where p.Value.SelectedIndex > 0 select p).ToDictionary(k => k.Key, v => v.Value.SelectedItem.ToString());
    }

    private void SetupPrintSettings(IPelbenoLocalAPI localApi)
    {
        // The passed API is not used; setup goes through the server service. On failure the lists
        // may be left null, and every later use guards on IsSuccessfullySetup.
        this.IsSuccessfullySetup = _preformServerService.TrySetupPreformApi(out this._printers, out this._printSettings, out _);
    }

    /// <summary>
    /// Rebuilds the default-printer grid from scratch. Row 0 and the update button are kept, then
    /// one row is added for each distinct printer type label.
    /// </summary>
    private void SetupDefaultPrinterDropdownsPrivate()
    {
        if (DefaultPrinterGrid.RowDefinitions.Count > 1)
        {
            DefaultPrinterGrid.RowDefinitions.RemoveRange(1, DefaultPrinterGrid.RowDefinitions.Count - 1);
        }

        // Removal items are collected first because the Children collection can't be changed while
        // it is being enumerated.
        if (DefaultPrinterGrid.Children.Count > 1)
        {
            var uiElementsToRemove = new List<UIElement>();

            foreach (UIElement uiElement in DefaultPrinterGrid.Children)
            {
                if(uiElement != UpdateDefaultPrintersButton)
                {
                    uiElementsToRemove.Add(uiElement);
                }
            }

            foreach (var uiElement in uiElementsToRemove)
            {
                DefaultPrinterGrid.Children.Remove(uiElement);
            }
        }

        if (IsSuccessfullySetup == false)
        {
            // Return early, nothing to add into the UI
            return;
        }

        // Only online printers are offered as defaults.
        var onlinePrinters = this._printers!.Where(p => p.IsOnline).ToList();
        var selectedPrinterColor = new SolidColorBrush(((IPrinterConfigurationsViewModel)this.DataContext).SelectedPrinterColor);
        var backgroundSetter = new Setter(BackgroundProperty, selectedPrinterColor);
        var foregroundSetter = new Setter(ForegroundProperty, System.Windows.SystemColors.HighlightTextBrush);
        // The selected item gets the chosen background colour, with the system's text colour for
        // selected items.
        var isSelectedTrigger = new Trigger { Property = ListBoxItem.IsSelectedProperty, Value = true };
        isSelectedTrigger.Setters.Add(backgroundSetter);
        isSelectedTrigger.Setters.Add(foregroundSetter);
        // The style is shared by every dropdown built in this pass.
        var customExpanderStyle = new Style(typeof(ComboBoxItem));
        customExpanderStyle.Triggers.Add(isSelectedTrigger);

        // Stored defaults pre-select dropdown values. With none stored, every dropdown starts on
        // NONE.
        var defaultPrinterPerType = RegistryUtils.TryGetDefaultPrinters(out var storedDefaultPrinters) ? storedDefaultPrinters : new Dictionary<string, string>();

        // Replaced before rows are built, so GetDefaultPrinters only sees dropdowns from this
        // rebuild.
        defaultPrintersPerType = new Dictionary<string, ComboBox>();

        if (IsSuccessfullySetup == false)
        {
            // Return early, nothing to add into the UI
            return;
        }

        // Rows start at 1 because row 0 holds the header and the kept update button.
        var row = 1;

        // Printer types from all source applications are flattened. When a label repeats, only its
        // first occurrence gets a row, and that occurrence's supported product names decide the
        // printer list.
        foreach (var printerType in this._printSettings!.SelectMany(sa => sa.printerTypes))
        {
            if (!defaultPrintersPerType.ContainsKey(printerType.Label))
            {
                DefaultPrinterGrid.RowDefinitions.Add(new RowDefinition());

                var typeLabel = new System.Windows.Controls.TextBlock
                {
                    Text = printerType.Label,
                    FontWeight = FontWeights.Bold,
                    Margin = new Thickness(5),
                    VerticalAlignment = System.Windows.VerticalAlignment.Center
                };

                DefaultPrinterGrid.Children.Add(typeLabel);
                System.Windows.Controls.Grid.SetColumn(typeLabel, 0);
                System.Windows.Controls.Grid.SetRow(typeLabel, row);

                var printerSelector = new ComboBox
                {
                    Margin = new Thickness(3),
                    VerticalAlignment = System.Windows.VerticalAlignment.Center,
                    ItemContainerStyle = customExpanderStyle
                };

                // A printer qualifies when its product name is in this type's supported list; the
                // dropdown shows printer ids.
                var printers = onlinePrinters.Where(p => printerType.SupportedProductNames.Contains(p.ProductName))
                    .Select(p => p.Id).ToList();

                // The stored default is selected only if that printer is still among the listed
                // online printers; otherwise NONE is selected.
                DropdownAddAndSetValue(printerSelector, printers, defaultPrinterPerType.TryGetValue(printerType.Label, out var defaultPrinter) ? defaultPrinter : null, "NONE");
                DefaultPrinterGrid.Children.Add(printerSelector);
                System.Windows.Controls.Grid.SetColumn(printerSelector, 1);
                System.Windows.Controls.Grid.SetRow(printerSelector, row);

                defaultPrintersPerType.Add(printerType.Label, printerSelector);
                row++;
            }
        }
    }

    /// <summary>
    /// Puts the placeholder at index 0 followed by the values, then selects the target or falls
    /// back to 0. For example, values [P1,P2] with target "P2" select index 2, and target "P9"
    /// selects 0.
    /// </summary>
    private static void DropdownAddAndSetValue(ComboBox dropdown, List<string> values, string? targetValue, string defaultValueName = "ALL")
    {
        dropdown.Items.Add(defaultValueName);

        foreach (var value in values)
        {
            dropdown.Items.Add(value);
        }

        if (targetValue == null)
        {
            dropdown.SelectedIndex = 0;
        }
        else
        {
            var index = dropdown.Items.IndexOf(targetValue);
            dropdown.SelectedIndex = index == -1 ? 0 : index;
        }
    }

    /// <summary>
    /// Both flags are reset first, so a configuration stays invalid unless every lookup matches.
    /// The chain is source application, then printer label, material label, and scene settings with
    /// matching print setting and layer thickness. At least one material code must come out of it.
    /// </summary>
    public void ValidateConfiguration(PrinterConfiguration configuration)
    {
        configuration.IsValidPrinter = false;
        configuration.IsPrinterTankEmpty = false;

        if (IsSuccessfullySetup == false)
        {
            // Do not attempt to lookup printers, because there are none
            return;
        }

        var sourcePrinter = this._printSettings!.FirstOrDefault(sa => sa.SourceApplication == configuration.SourceApplication);

        var printerMaterialCodes = sourcePrinter?.printerTypes
            .FirstOrDefault(pt => pt.Label == configuration.Printer)?
            .Materials.FirstOrDefault(m => m.Label == configuration.Material)?
            .MaterialSettings.Select(ms => ms.SceneSettings)
            .Where(cs => cs.PrintSetting == configuration.PrintSetting && configuration.SameLayerThicknessValue(cs.LayerThickness))
            .Select(ss => ss.MaterialCode).Distinct().ToList();

        // Supported product names come from the first type with this label in any source
        // application, not only the configuration's own.
        var printerProductTypes = this._printSettings!.SelectMany(sa => sa.printerTypes).FirstOrDefault(pt => pt.Label == configuration.Printer)?.SupportedProductNames; 
        if (printerProductTypes != null && printerMaterialCodes != null && printerMaterialCodes.Count > 0)
        {
            // Only the first online printer of a supported product is checked for the tank state.
            var matchingPrinter = this._printers?.FirstOrDefault(p => p.IsOnline && printerProductTypes.Contains(p.ProductName));
            if (matchingPrinter != null)
            {
                configuration.IsValidPrinter = true;

                // A tank id or tank material code of "NONE" marks the printer as valid but with an
                // empty tank.
                if (matchingPrinter.TankId == "NONE" || matchingPrinter.TankMaterialCode == "NONE")
                {
                    configuration.IsPrinterTankEmpty = true;
                }
            }
        }
    }

    public void ValidateConfigurations(ICollection<PrinterConfiguration> configurations)
    {
        foreach (var item in configurations)
        {
            ValidateConfiguration(item);
        }
    }
    /// <summary>
    /// An indeterminate checkbox state (null IsChecked) counts as unchecked. Nothing happens if the
    /// row has no configuration or DataContext is not the expected view model.
    /// </summary>
    private void IsDefaultChecked(object sender, RoutedEventArgs e)
    {
        var config = GetConfigFromCellButton(sender);

        if (config == null || sender is not CheckBox isDefaultCheckBox ||
            DataContext is not IPrinterConfigurationsViewModel viewModel)
        {
            return;
        }

        viewModel.SetIsDefault(config, isDefaultCheckBox.IsChecked ?? false);
    }

    private void EditConfiguration(object sender, RoutedEventArgs e)
    {
        var config = GetConfigFromCellButton(sender);

        if (config == null || DataContext is not IPrinterConfigurationsViewModel viewModel)
        {
            return;
        }

        viewModel.EditConfiguration(config);
    }

    private void DeleteConfiguration(object sender, RoutedEventArgs e)
    {
        var config = GetConfigFromCellButton(sender);

        if (config == null || DataContext is not IPrinterConfigurationsViewModel viewModel)
        {
            return;
        }

        viewModel.DeleteConfiguration(config);
    }

    /// <summary>
    /// Updating gives light red, Updated gives light green, and any other state gives white. The
    /// chosen colour is applied as the button's text colour.
    /// </summary>
    public void SetSettingsButtonState(int state)
    {
        var backgroundColor = state == SetSettingsState.Updating
            ? new Color { R = 255, G = 210, B = 210, A = 255 }
            : state == SetSettingsState.Updated
                ? Colors.LightGreen
                : Colors.White;

        UpdateSettingsButton.Foreground = new SolidColorBrush(backgroundColor);
    }

    /// <summary>
    /// Returns the PrinterConfiguration bound to the DataGridRow that contains the clicked control.
    /// It returns null if no row encloses it, or if the row's data context is some other object.
    /// </summary>
    private static PrinterConfiguration? GetConfigFromCellButton(object sender)
    {
        // Walk up the visual tree until we can get the data context
        PrinterConfiguration? config = null;
        var dep = sender as Visual;
        while (dep != null)
        {
            if (dep is DataGridRow row)
            {
                config = row.DataContext as PrinterConfiguration;
                break;
            }

            dep = VisualTreeHelper.GetParent(dep) as Visual;
        }

        return config;
    }

    /// <summary>
    /// Both port handlers cast DataContext directly, so they need the view model to be set before
    /// the text boxes change.
    /// </summary>
    private void PICPortValue_TextChanged(object sender, TextChangedEventArgs e)
    {
        ((IPrinterConfigurationsViewModel)DataContext).PICPortChanged(sender, e);
    }

    private void PelbenoPortValue_TextChanged(object sender, TextChangedEventArgs e)
    {
        ((IPrinterConfigurationsViewModel)DataContext).PelbenoPortChanged(sender, e);
    }
}
