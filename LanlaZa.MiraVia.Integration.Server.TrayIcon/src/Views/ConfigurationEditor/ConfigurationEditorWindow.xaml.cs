/*
 * Builds a configuration-editor window whose five cascading dropdowns (source application,
 * printer, material, layer thickness, print setting) are filled from the print settings passed to
 * SetupConfigurationDropdowns, which must run before any other dropdown method.
 * UpdateConfigurationDropdowns reads the current selections through the view model's indexes and
 * narrows each list to the combinations still possible. LoadPreset and ClearPreset fill every
 * field from a saved configuration or blank them out, using _isLoadingConfig so that their own
 * TemplateDropdown changes do not start another load. Separate toggles show or hide the
 * custom-orientation, support-options and height-above-raft rows and resize the window to match.
 * Invalid fields get a red border and a tooltip, and the previous border is kept so it can be
 * restored.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Preferences;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Server;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.Common;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.PrinterConfigurations;
using PriraVia.CommonCAD;

namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.ConfigurationEditor;

public partial class ConfigurationEditorWindow : Window, IConfigurationEditorWindow, IWindow {
    /// <summary>
    /// Material name prefixes that allow breakaway supports. A material label matches when it
    /// starts with a prefix followed by " V". For example, "Grey Pro V1" matches "Grey Pro", while
    /// "Grey Pro V1" does not match "Grey", because it does not start with "Grey V".
    /// </summary>
    private static readonly List<string> _materialDisplayNameSupportsBreakawaySupports = ["Black", "Clear", "Color", "Draft", "Grey", "Grey Pro", "White"];

    private readonly CommonCADLog _logger;
    private readonly List<PrinterConfiguration> _existingConfigurations;
    /// <summary>
    /// Holds each control's border brush from before it was marked invalid, keyed by element. An
    /// entry exists only while that element is marked invalid.
    /// </summary>
    private readonly Dictionary<InvalidTargetElement, Brush?> _validStyleValues;

    /// <summary>
    /// The window starts with support options shown, so ChangeHeight applies its changes relative
    /// to that starting layout.
    /// </summary>
    private bool _isShowSupportOptions;
    private bool _isShowCustomOrientation;
    private bool _isShowHeightAboveRaft;
    /// <summary>
    /// While set, LoadPreset and ClearPreset return at once. A TemplateDropdown selection change
    /// made by this class and routed back into them is therefore ignored.
    /// </summary>
    private bool _isLoadingConfig;

    /// <summary>
    /// Full material labels that match a breakaway prefix. They are computed once in
    /// SetupConfigurationDropdowns.
    /// </summary>
    private string[] _supportsBreakawaySupportsMaterials;
    private List<SourceApplicationSetting> _printSettings;

    public ConfigurationEditorWindow(CommonCADLog logger, List<PrinterConfiguration> existingConfigurations) {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        _existingConfigurations = existingConfigurations ?? throw new ArgumentNullException(nameof(existingConfigurations));
        _validStyleValues = [];


        _isShowSupportOptions = true;
        _isShowCustomOrientation = false;
        _isShowHeightAboveRaft = true;
        _isLoadingConfig = false;

        InitializeComponent();
    }

    /// <summary>
    /// Must be called before UpdateConfigurationDropdowns, which loops over _printSettings.
    /// </summary>
    public void SetupConfigurationDropdowns(List<SourceApplicationSetting> printSettings) {
        _printSettings = printSettings;

        // Collects every distinct material label across all source applications and printers, then
        // keeps the labels that match a breakaway prefix.
        _supportsBreakawaySupportsMaterials = _printSettings
            .SelectMany(sa => sa.printerTypes)
            .SelectMany(pt => pt.Materials.Select(m => m.Label))
            .Distinct()
            .Where(m =>  _materialDisplayNameSupportsBreakawaySupports.Any(bm => m.StartsWith(bm + " V")))
            .ToArray();



        // Lists each printer/material label pair that really exists, so the touchpoint-size
        // defaults can be checked against it.
        var validTouchpointSizeKeys =  _printSettings
            .SelectMany(sa => sa.printerTypes)
            .SelectMany(pt => pt.Materials.Select(m => (pt.Label, m.Label)))
            .Distinct()
            .ToList();
        // Unknown default entries are only logged. They are not removed, and they never match a
        // real selection in UpdateConfigurationDropdowns.
        foreach (var pair in XmlSettings.TouchpointSizeDefaults) {
            

            if (!validTouchpointSizeKeys.Contains((pair.Printer, pair.Material))) {
                _logger.WriteLog($"Invalid touchpoint size key: {pair}");
                
            }
        }

        // The template list has "custom" at index 0, followed by the existing configuration names
        // in list order.
        DropdownAddAndSetValue(TemplateDropdown, [.. _existingConfigurations.Select(c => c.Name)], null, "custom");
        UpdateConfigurationDropdowns();
    }


    /// <summary>
    /// Works like a faceted filter: each list is narrowed by the other four selections but not by
    /// its own. This keeps the alternatives for the current field visible. For example, with
    /// printer "P1" and every other field on "ALL", the material list shows every material offered
    /// for P1.
    /// </summary>
    public void UpdateConfigurationDropdowns() {
        var viewModel = (IConfigurationEditorViewModel) DataContext;
        // The selections are read before the lists are cleared below, because clearing Items drops
        // each dropdown's selection. Index 0 ("ALL") becomes null, which means no filter.
        string? selectedApplication = ToSelectedValue(viewModel.SourceApplicationIndex, SourceApplicationDropdown);
        string? selectedPrinter = ToSelectedValue(viewModel.PrinterIndex, PrinterDropdown);
        string? selectedMaterial = ToSelectedValue(viewModel.MaterialIndex, MaterialDropdown);
        string? selectedLayerThickness = ToSelectedValue(viewModel.LayerThicknessIndex, LayerThicknessDropdown);
        string? selectedPrintSetting = ToSelectedValue(viewModel.PrintSettingIndex, PrintSettingDropdown);

        // Every concrete combination of the five fields, one per material setting.
        var availableConfigurations = new List<(string sourceApplications, string printer, string material, string layerThickness, string printSetting)>();

        foreach (var sa in _printSettings) {
            foreach (var pt in sa.printerTypes) {
                foreach (var material in pt.Materials) {
                    foreach (var ms in material.MaterialSettings) {
                        // A double layer thickness is shown in invariant culture with " mm", for
                        // example 0.05 becomes "0.05 mm". Any other value uses its own ToString.
                        // LoadConfigIntoCreator has to build the same text to select it.
                        string layerThickness = ms.SceneSettings.LayerThickness is double lt ? lt.ToString(CultureInfo.InvariantCulture) + " mm" : ms.SceneSettings.LayerThickness.ToString();
                        availableConfigurations.Add((sa.SourceApplication, pt.Label, material.Label, layerThickness, ms.SceneSettings.PrintSetting));
                    }
                }
            }
        }
        var filteredSourceApplications = availableConfigurations
            .Where(c =>
                (selectedPrinter == null || c.printer == selectedPrinter) &&
                (selectedMaterial == null || c.material == selectedMaterial) &&
                (selectedLayerThickness == null || c.layerThickness == selectedLayerThickness) &&
                (selectedPrintSetting == null || c.printSetting == selectedPrintSetting)
            )
            .Select(c => c.sourceApplications)
            .Distinct()
            .ToList();

        var filteredPrinters = availableConfigurations
            .Where(c =>
                (selectedApplication == null || c.sourceApplications == selectedApplication) &&
                (selectedMaterial == null || c.material == selectedMaterial) &&
                (selectedLayerThickness == null || c.layerThickness == selectedLayerThickness) &&
                (selectedPrintSetting == null || c.printSetting == selectedPrintSetting)
            )
            .Select(c => c.printer)
            .Distinct()
            .ToList();

        var filteredMaterials = availableConfigurations
            .Where(c =>
                (selectedApplication == null || c.sourceApplications == selectedApplication) &&
                (selectedPrinter == null || c.printer == selectedPrinter) &&
                (selectedLayerThickness == null || c.layerThickness == selectedLayerThickness) &&
                (selectedPrintSetting == null || c.printSetting == selectedPrintSetting)
            )
            .Select(c => c.material)
            .Distinct()
            .ToList();

        var filteredLayerThickness = availableConfigurations
            .Where(c =>
                (selectedApplication == null || c.sourceApplications == selectedApplication) &&
                (selectedPrinter == null || c.printer == selectedPrinter) &&
                (selectedMaterial == null || c.material == selectedMaterial) &&
                (selectedPrintSetting == null || c.printSetting == selectedPrintSetting)
            )
            .Select(c => c.layerThickness)
            .Distinct()
            .ToList();

        var filteredPrintSetting = availableConfigurations
            .Where(c =>
                (selectedApplication == null || c.sourceApplications == selectedApplication) &&
                (selectedPrinter == null || c.printer == selectedPrinter) &&
                (selectedMaterial == null || c.material == selectedMaterial) &&
                (selectedLayerThickness == null || c.layerThickness == selectedLayerThickness)
            )
            .Select(c => c.printSetting)
            .Distinct()
            .ToList();


        // Each list is rebuilt from scratch, and the previous value is selected again if it is
        // still offered. Otherwise the list falls back to "ALL".
        SourceApplicationDropdown.Items.Clear();
        DropdownAddAndSetValue(SourceApplicationDropdown, filteredSourceApplications, selectedApplication);
        PrinterDropdown.Items.Clear();
        DropdownAddAndSetValue(PrinterDropdown, filteredPrinters, selectedPrinter);
        MaterialDropdown.Items.Clear();
        DropdownAddAndSetValue(MaterialDropdown, filteredMaterials, selectedMaterial);
        LayerThicknessDropdown.Items.Clear();
        DropdownAddAndSetValue(LayerThicknessDropdown, filteredLayerThickness, selectedLayerThickness);
        PrintSettingDropdown.Items.Clear();
        DropdownAddAndSetValue(PrintSettingDropdown, filteredPrintSetting, selectedPrintSetting);


        // When a default exists for the selected printer and material, it replaces the touchpoint
        // size in both the text box and the view model. Any value typed earlier is overwritten.
        var defaultTouchpoint = XmlSettings.TouchpointSizeDefaults.FirstOrDefault(ts => ts.Printer == selectedPrinter && ts.Material == selectedMaterial);
        if (defaultTouchpoint != null) {
            string touchpointSize = defaultTouchpoint.DefaultSize.ToString();
            TouchpointSizeValue.Text = touchpointSize;
            viewModel.TouchpointSize = touchpointSize;
        }


        // The breakaway checkbox is only updated while the support options are visible.
        if (!_isShowSupportOptions)
            return;

        // SelectedIndex > 0 rules out the "ALL" placeholder. A material that does not allow
        // breakaway supports also clears the checkbox, so no value stays checked while the box is
        // disabled.
        var showBreakawaySupports = MaterialDropdown.SelectedIndex > 0 && _supportsBreakawaySupportsMaterials.Contains(MaterialDropdown.SelectedItem.ToString());
        BreakAwaySupportsValue.IsEnabled = showBreakawaySupports;
        if (!showBreakawaySupports)
            BreakAwaySupportsValue.IsChecked = false;
    }

    /// <summary>
    /// Returns early when nothing changes, so the window height is adjusted only once per real
    /// change.
    /// </summary>
    public void IsShowCustomOrientation(bool show) {
        if (_isShowCustomOrientation == show)
            return;

        _isShowCustomOrientation = show;

        // Take a few steps back and reset custom orientation every time the row is removed or added
        CustomOrientationValue.Text = "0";
        CustomOrientationValue.Visibility = show ? Visibility.Visible : Visibility.Hidden;
        // The orientation row doubles its star share when the custom-orientation field is shown,
        // and the window grows or shrinks by 50.
        OrientationRow.Height = new GridLength(show ? 2 : 1, GridUnitType.Star);
        ChangeHeight(show ? 50 : -50);
    }

    /// <summary>
    /// Uses Collapsed rather than Hidden, so the support grid gives its space back when hidden.
    /// </summary>
    public void IsShowSupportOptions(bool show) {
        if (_isShowSupportOptions == show)
            return;

        _isShowSupportOptions = show;

        SupportOptionsGrid.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        // The height-above-raft field follows its own flag, which may have changed while the panel
        // was hidden.
        HeightAboveRaftLabel.Visibility = _isShowHeightAboveRaft ? Visibility.Visible : Visibility.Collapsed;
        HeightAboveRaftValue.Visibility = _isShowHeightAboveRaft ? Visibility.Visible : Visibility.Collapsed;
        // The resize includes the height-above-raft row only when that row is visible, for example
        // 225 + 50 = 275.
        var heightDifference = 225 + (_isShowHeightAboveRaft ? 50 : 0);
        ChangeHeight(show ? heightDifference : -heightDifference);
    }

    public void IsShowHeightAboveRaft(bool show) {
        if (_isShowHeightAboveRaft == show)
            return;

        _isShowHeightAboveRaft = show;

        // While support options are hidden, only the flag is stored. IsShowSupportOptions applies
        // it, and its 50 extra height, the next time the panel is shown.
        if (!_isShowSupportOptions)
            return;

        HeightAboveRaftLabel.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        HeightAboveRaftValue.Visibility = show ? Visibility.Visible : Visibility.Collapsed;

        ChangeHeight(show ? 50 : -50);
    }

    /// <summary>
    /// A disabled raft label is also unchecked, so a value that cannot be seen is never kept.
    /// </summary>
    public void IsEnableRaftLabel(bool enable) {
        RaftLabelValue.IsEnabled = enable;
        if (!enable)
            RaftLabelValue.IsChecked = false;
    }


    /// <summary>
    /// Returns the raw item texts, including the "ALL" and "custom" placeholders. A selection of
    /// null stays null.
    /// </summary>
    public PrinterDropdownValues GetDropdownValues() => new PrinterDropdownValues(SourceApplicationDropdown?.SelectedItem?.ToString(),
                                                                                 PrinterDropdown?.SelectedItem?.ToString(),
                                                                                 MaterialDropdown?.SelectedItem?.ToString(),
                                                                                 TemplateDropdown?.SelectedItem?.ToString(),
                                                                                 LayerThicknessDropdown?.SelectedItem?.ToString(),
                                                                                 PrintSettingDropdown?.SelectedItem?.ToString());

    /// <summary>
    /// A non-null message marks the element invalid with a red border and the message as tooltip. A
    /// null message restores the saved border and removes the tooltip.
    /// </summary>
    public void SetElementInvalidValue(InvalidTargetElement element, string? message) {
        // An InvalidTargetElement value not listed here throws ArgumentException.
        Control control = element switch {
            InvalidTargetElement.Printer => PrinterDropdown,
            InvalidTargetElement.Material => MaterialDropdown,
            InvalidTargetElement.SourceApplication => SourceApplicationDropdown,
            InvalidTargetElement.Template => TemplateDropdown,
            InvalidTargetElement.LayerThickness => LayerThicknessDropdown,
            InvalidTargetElement.PrintSetting => PrintSettingDropdown,
            InvalidTargetElement.Orientation => OrientationValue,
            InvalidTargetElement.CustomOrientation => CustomOrientationValue,
            InvalidTargetElement.RaftType => RaftTypeValue,
            InvalidTargetElement.RaftLabel => RaftLabelValue,
            InvalidTargetElement.HeightAboveRaft => HeightAboveRaftValue,
            InvalidTargetElement.BreakawaySupports => BreakAwaySupportsValue,
            InvalidTargetElement.Density => DensityValue,
            InvalidTargetElement.TouchpointSize => TouchpointSizeValue,
            InvalidTargetElement.InternalSupports => InternalSupportsValue,
            InvalidTargetElement.ProfileName => ProfileNameValue,
            _ => throw new ArgumentException("", nameof(element))
        };

        if (message == null) {
            if (_validStyleValues.TryGetValue(element, out var style)) {
                control.BorderBrush = style;
                _validStyleValues.Remove(element);
            }
        }
        else {
            // Only the first invalid mark saves the brush, so marking an element twice does not
            // replace its original border with red.
            if (!_validStyleValues.ContainsKey(element))
                _validStyleValues[element] = control.BorderBrush?.CloneCurrentValue();
            control.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Red);
        }

        control.ToolTip = message;
    }

    public void LoadConfigIntoCreator(PrinterConfiguration configuration) {
        _isLoadingConfig = true;
        // Selects the matching template by its preset name, or "custom" when no item matches. The
        // flag stops this change from loading again.
        var index = TemplateDropdown.Items.IndexOf(configuration.Preset);
        TemplateDropdown.SelectedIndex = index != -1 ? index : 0;
        _isLoadingConfig = false;

        // The lists are first rebuilt unfiltered, so the previous profile's selections do not hide
        // this profile's values. The selections are set before UpdateConfigurationDropdowns. That
        // method reads them through the bound view-model indexes, rebuilds the lists, and keeps
        // each value that is still valid.
        PrinterDropdown.SelectedIndex = MaterialDropdown.SelectedIndex = SourceApplicationDropdown.SelectedIndex = LayerThicknessDropdown.SelectedIndex = PrintSettingDropdown.SelectedIndex = 0;
        // This pass runs with every filter at "ALL", so the lists contain every value the
        // configuration might need.
        UpdateConfigurationDropdowns();
        PrinterDropdown.SelectedItem = configuration.Printer;
        MaterialDropdown.SelectedItem = configuration.Material;
        SourceApplicationDropdown.SelectedItem = configuration.SourceApplication;


        // Must produce the same text as UpdateConfigurationDropdowns. A non-numeric layer
        // thickness is selected as "ADAPTIVE".
        LayerThicknessDropdown.SelectedItem = configuration.TryLayerThicknessAsDouble(out var layerThickness) ? layerThickness.ToString(CultureInfo.InvariantCulture) + " mm" : "ADAPTIVE";

        PrintSettingDropdown.SelectedItem = configuration.PrintSetting;

        // The second pass narrows the other lists to match the loaded selections.
        UpdateConfigurationDropdowns();


        // Casts the enum value to an item index, so the order of OrientationValue's items must
        // match ModelOrientation.
        OrientationValue.SelectedIndex = (int) configuration.orientation.orientation;
        IsShowCustomOrientation(configuration.orientation.orientation == ModelOrientation.Custom);
        CustomOrientationValue.Text = configuration.orientation.customOrientation.ToString();



        // Support options are shown only when support data exists and is not off by default.
        // Missing data counts as off.
        var show = configuration.supportData != null && !configuration.supportData.isOffByDefault;
        IsShowSupportOptions(show);
        GenerateSupportsNo.IsChecked = !show;
        GenerateSupportsYes.IsChecked = show;
        

        var viewModel = (IConfigurationEditorViewModel) DataContext;
        // Without support data, the support fields keep what SoftResetConfigCreator set, for
        // example a height above raft of "5".
        if (configuration.supportData != null) {
            RaftTypeValue.SelectedIndex = (int) configuration.supportData.raftType;
            RaftLabelValue.IsChecked = configuration.supportData.raftLabel;

            var heightAboveRaft = configuration.supportData.raftHeight.ToString();
            HeightAboveRaftValue.Text = heightAboveRaft;
            viewModel.HeightAboveRaft = heightAboveRaft;

            BreakAwaySupportsValue.IsChecked = configuration.supportData.breakawaySupports;

            var density = configuration.supportData.density.ToString();
            DensityValue.Text = density;
            viewModel.Density = density;

            var touchpointSize = configuration.supportData.touchpointSize.ToString();
            TouchpointSizeValue.Text = touchpointSize;
            viewModel.TouchpointSize = touchpointSize;

            InternalSupportsValue.IsChecked = configuration.supportData.internalSupports;
        }
        viewModel.ProfileName = configuration.Name;
        ProfileNameValue.Text = viewModel.ProfileName;
    }

    /// <summary>
    /// A preset index here is a position in _existingConfigurations. An index out of range, for
    /// example -1, is ignored.
    /// </summary>
    public void LoadPreset(int presetIndex) {
        if (_isLoadingConfig)
            return;

        if (presetIndex < 0 || presetIndex >= _existingConfigurations.Count)
            return;

        SoftResetConfigCreator();
        LoadConfigIntoCreator(_existingConfigurations[presetIndex]);
    }

    /// <summary>
    /// Unlike SoftResetConfigCreator, this also resets all five dropdowns and hides the support
    /// options. It leaves the height above raft and touchpoint size empty, and sets density to "1".
    /// </summary>
    public void ClearPreset() {
        if (_isLoadingConfig)
            return;

        SoftResetConfigCreator();

        _isLoadingConfig = true;
        TemplateDropdown.SelectedIndex = 0;
        _isLoadingConfig = false;

        PrinterDropdown.SelectedIndex = 0;
        MaterialDropdown.SelectedIndex = 0;
        SourceApplicationDropdown.SelectedIndex = 0;
        LayerThicknessDropdown.SelectedIndex = 0;
        PrintSettingDropdown.SelectedIndex = 0;
        UpdateConfigurationDropdowns();

        OrientationValue.SelectedIndex = 0;
        IsShowCustomOrientation(false);
        CustomOrientationValue.Text = "";

        IsShowSupportOptions(false);
        GenerateSupportsNo.IsChecked = true;
        GenerateSupportsYes.IsChecked = false;

        RaftTypeValue.SelectedIndex = 0;
        RaftLabelValue.IsChecked = false;
        HeightAboveRaftValue.Text = "";
        BreakAwaySupportsValue.IsChecked = false;
        DensityValue.Text = "1";
        TouchpointSizeValue.Text = "";
        InternalSupportsValue.IsChecked = false;

        ((IConfigurationEditorViewModel) DataContext).ProfileName = "";
        ProfileNameValue.Text = "";
    }

    /// <summary>
    /// Appends to the existing items, so callers clear Items first. The placeholder always sits at
    /// index 0. A null target, or one not found, selects the placeholder. For example, target "PLA"
    /// in ["ALL", "ABS", "PLA"] selects index 2.
    /// </summary>
    private static void DropdownAddAndSetValue(ComboBox dropdown, IEnumerable<string> values, string? targetValue, string defaultValueName = "ALL") {
        dropdown.Items.Add(defaultValueName);
        foreach (var item in values)
            dropdown.Items.Add(item);

        if (targetValue == null) {
            dropdown.SelectedIndex = 0;
            return;
        }

        var id = dropdown.Items.IndexOf(targetValue);
        dropdown.SelectedIndex = id != -1 ? id : 0;
    }

    /// <summary>
    /// Resets the option fields to their starting values. Only the source application is reset
    /// among the cascading dropdowns. The generate-supports buttons are kept in line with the
    /// current panel visibility.
    /// </summary>
    private void SoftResetConfigCreator() {
        SourceApplicationDropdown.SelectedIndex = 0;

        _isLoadingConfig = true;
        TemplateDropdown.SelectedIndex = 0;
        _isLoadingConfig = false;

        OrientationValue.SelectedIndex = 0;
        CustomOrientationValue.Text = "0";

        GenerateSupportsNo.IsChecked = !_isShowSupportOptions;
        GenerateSupportsYes.IsChecked = _isShowSupportOptions;

        RaftTypeValue.SelectedIndex = 0;
        RaftLabelValue.IsChecked = false;
        HeightAboveRaftValue.Text = "5";
        BreakAwaySupportsValue.IsChecked = false;
        DensityValue.Text = "1";
        TouchpointSizeValue.Text = "";
        InternalSupportsValue.IsChecked = false;

        ProfileNameValue.Text = "";
    }

    /// <summary>
    /// When growing, Height is raised before MinHeight. When shrinking, MinHeight is lowered before
    /// Height. Either way Height never falls below MinHeight during the change.
    /// </summary>
    private void ChangeHeight(int heightDifference) {
        if (heightDifference > 0) {
            Height += heightDifference;
            MinHeight += heightDifference;
        }
        else {
            MinHeight += heightDifference;
            Height += heightDifference;
        }
    }

    /// <summary>
    /// Each text handler passes its event to the view model, which must implement
    /// IConfigurationEditorViewModel.
    /// </summary>
    private void CustomOrientationValue_TextChanged(object sender, TextChangedEventArgs e) => ((IConfigurationEditorViewModel) DataContext).CustomOrientationChanged(sender, e);

    private void HeightAboveRaftValue_TextChanged(object sender, TextChangedEventArgs e) => ((IConfigurationEditorViewModel) DataContext).HeightAboveRaftValueChanged(sender, e);

    private void DensityValue_TextChanged(object sender, TextChangedEventArgs e) => ((IConfigurationEditorViewModel) DataContext).DensityChanged(sender, e);

    private void TouchpointSizeValue_TextChanged(object sender, TextChangedEventArgs e) => ((IConfigurationEditorViewModel) DataContext).TouchpointSizeValueChanged(sender, e);

    private void ProfileNameValue_TextChanged(object sender, TextChangedEventArgs e) => ((IConfigurationEditorViewModel) DataContext).ProfileNameChanged(sender, e);

    /// <summary>
    /// Index 0 is the placeholder and -1 means no selection, so both map to null (no filter). Any
    /// higher index returns the item's text.
    /// </summary>
    internal static string? ToSelectedValue(int index, ComboBox dropdown) => index <= 0 ? null : dropdown.Items[index]?.ToString();
}
