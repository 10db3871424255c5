/*
 * Backs a dialog for creating or editing a printer configuration profile, and defines
 * PrinterDropdownValues, which holds the text selected in its six dropdowns. The dropdown index
 * setters reset the element's validation display and, unless a rebuild is already running, ask the
 * window to recompute the dependent dropdowns. Numeric and name text boxes are filtered on each
 * keystroke by TextChanged handlers that roll back to the last accepted text. Saving validates
 * every field, builds a PrinterConfiguration from the window's dropdown text and the support
 * settings, passes it to the parent view model together with the edited id, and closes the dialog.
 * LoadConfigIntoEditor is called to edit an existing profile; without it the id stays null and the
 * default flag false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Server;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.Common;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.PrinterConfigurations;

namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.PrinterConfigurations {
    /// <summary>
    /// Immutable snapshot of the text selected in each dropdown, returned by the window's
    /// GetDropdownValues and read by SaveProfile; layerThickness is turned into a number only when
    /// it ends in " mm".
    /// </summary>
    public class PrinterDropdownValues {
        public readonly string sourceApplication;
        public readonly string printer;
        public readonly string material;
        public readonly string template;
        public readonly string layerThickness;
        public readonly string printSetting;

        public PrinterDropdownValues (string sourceApplication, string printer, string material, string template, string layerThickness, string printSetting) {
            this.sourceApplication = sourceApplication;
            this.printer = printer;
            this.material = material;
            this.template = template;
            this.layerThickness = layerThickness;
            this.printSetting = printSetting;
        }
    }
}

namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.ConfigurationEditor {
    class ConfigurationEditorViewModel : AViewModel, IConfigurationEditorViewModel
    {
#region fields

        private readonly IConfigurationEditorWindow _window;
        private readonly IPrinterConfigurationsViewModel _parentWindow;

        /// <summary>
        /// Set only while UpdateConfigDropdowns runs, so index setters fired by the window's own
        /// rebuild of the lists do not start another rebuild.
        /// </summary>
        private bool _updatingDropdowns = false;

        /// <summary>
        /// Both stay null for a new profile; the id is passed back on save, and the old name lets
        /// ProfileName keep the profile's own name without treating it as a duplicate.
        /// </summary>
        private Guid? _editedConfigId = null;
        private string _editedConfigOldName = null;
        /// <summary>
        /// Copied from a loaded configuration and written back unchanged on save, since nothing in
        /// this dialog edits it.
        /// </summary>
        private bool _isDefault = false;

        /// <summary>
        /// Index 0 in the five dropdowns checked by ValidateConfiguration is rejected on save with
        /// "Cannot select \"ALL\"", and -1 (no selection) never triggers a rebuild.
        /// </summary>
        private int _sourceApplicationIndex;
        private int _printerIndex;
        private int _materialIndex;
        private int _templateIndex;
        private int _layerThicknessIndex;
        private int _printSettingIndex;

#endregion


#region events
        public event EventHandler<ServerSettingsEventArgs>? PICSettingsUpdated;
#endregion


#region properties

        /// <summary>
        /// Every set first resets the element's validation display, then rebuilds the dependent
        /// dropdowns only if the new index is a real selection, differs from the old one and no
        /// rebuild is in progress; the Printer, Material, LayerThickness and PrintSetting setters
        /// follow the same steps.
        /// </summary>
        public int SourceApplicationIndex {
            get { return _sourceApplicationIndex; }
            set {
                _window.SetElementInvalidValue(InvalidTargetElement.SourceApplication);

                int oldIndex = _sourceApplicationIndex;
                _sourceApplicationIndex = value;

                if (!_updatingDropdowns && _sourceApplicationIndex != -1 && _sourceApplicationIndex != oldIndex) {
                    UpdateConfigDropdowns();
                }
            }
        }

        public int PrinterIndex {
            get { return _printerIndex; }
            set {
                _window.SetElementInvalidValue(InvalidTargetElement.Printer);

                int oldIndex = _printerIndex;
                _printerIndex = value;

                if (!_updatingDropdowns && _printerIndex != -1 && _printerIndex != oldIndex) {
                    UpdateConfigDropdowns();
                }
            }
        }

        public int MaterialIndex {
            get { return _materialIndex; }
            set {
                _window.SetElementInvalidValue(InvalidTargetElement.Material);

                int oldIndex = _materialIndex;
                _materialIndex = value;

                if (!_updatingDropdowns && _materialIndex != -1 && _materialIndex != oldIndex) {
                    UpdateConfigDropdowns();
                }
            }
        }

        /// <summary>
        /// Index 0 means no template and clears the preset; any other index n loads preset n-1, so
        /// index 3 loads preset 2; unlike the other dropdowns it never triggers a rebuild.
        /// </summary>
        public int TemplateIndex {
            get { return _templateIndex; }
            set {
                _templateIndex = value;

                if (_templateIndex != 0) {
                    _window.LoadPreset(value - 1);
                }
                else {
                    _window.ClearPreset();
                }
            }
        }

        public int LayerThicknessIndex {
            get { return _layerThicknessIndex; }
            set
            {
                _window.SetElementInvalidValue(InvalidTargetElement.LayerThickness);

                int oldIndex = _layerThicknessIndex;
                _layerThicknessIndex = value;

                if (!_updatingDropdowns && _layerThicknessIndex != -1 && _layerThicknessIndex != oldIndex)
                {
                    UpdateConfigDropdowns();
                }
            }
        }

        public int PrintSettingIndex {
            get { return _printSettingIndex; }
            set
            {
                _window.SetElementInvalidValue(InvalidTargetElement.PrintSetting);

                int oldIndex = _printSettingIndex;
                _printSettingIndex = value;

                if (!_updatingDropdowns && _printSettingIndex != -1 && _printSettingIndex != oldIndex)
                {
                    UpdateConfigDropdowns();
                }
            }
        }

        /// <summary>
        /// Plain flags that the view binds to and that SaveProfile copies into SupportData.
        /// </summary>
        public bool IsRaftLabelEnabled { get; set; }
        public bool IsBreakawaySupportsEnabled { get; set; }

        /// <summary>
        /// Assigned in the constructor to the handlers below so the view can attach them to each
        /// TextBox's TextChanged event.
        /// </summary>
        public TextChangedEventHandler HeightAboveRaftValueChanged { get; set; }
        public TextChangedEventHandler DensityChanged { get; set; }
        public TextChangedEventHandler TouchpointSizeValueChanged { get; set; }
        public TextChangedEventHandler CustomOrientationChanged { get; set; }
        public TextChangedEventHandler ProfileNameChanged { get; set; }

        private ModelOrientation _orientation;
        private double _customOrientation;

        /// <summary>
        /// Last accepted text per field; the TextChanged handlers restore it when an edit is
        /// rejected, and the property setters overwrite it with the normalized value.
        /// </summary>
        private string _previousHeightAboveRaftText = "";
        private string _previousDensityText = "";
        private string _previousTouchpointSizeText = "";
        private string _previousCustomOrientationText = "";

        private bool _isGenerateSupports;
        public RaftType _raftType;
        private double _heightAboveRaft;
        private double _density;
        private double _touchpointSize;
        public bool IsInternalSupportsEnabled { get; set; }

        private string _profileName;
        private string _previousProfileNameText = "";

        /// <summary>
        /// The index is cast straight to ModelOrientation, so the dropdown's item order must match
        /// the enum's order.
        /// </summary>
        public int OrientationIndex {
            get {
                return (int)_orientation;
            }
            set {
                _window.SetElementInvalidValue(InvalidTargetElement.Orientation);

                _orientation = (ModelOrientation)value;
                _window.IsShowCustomOrientation(_orientation == ModelOrientation.Custom);

                // Height above raft only applies when the model gets reoriented and the raft is
                // not None; RaftTypeIndex applies the same rule, so either change can show or
                // hide the field.
                _window.IsShowHeightAboveRaft(_orientation != ModelOrientation.None && _raftType != RaftType.None);
            }
        }

        /// <summary>
        /// Parsable text or an empty string (taken as 0) is clamped to [-180, 180], so "250" is
        /// stored as 180; text that does not parse is ignored and the old value kept. Both parsing
        /// and the getter's ToString use the current culture.
        /// </summary>
        public string CustomOrientation
        {
            get {
                return _customOrientation.ToString();
            }
            set {
                _window.SetElementInvalidValue(InvalidTargetElement.CustomOrientation);

                double newValue;
                if (double.TryParse(value, out newValue) || value == "") {
                    if (value == "") newValue = 0;
                    newValue = Math.Clamp(newValue, -180, 180);

                    _previousCustomOrientationText = newValue.ToString();
                    _customOrientation = newValue;
                }
            }
        }

        /// <summary>
        /// The constructor sets the backing field directly, so the window's support options are
        /// only shown or hidden once this setter runs later.
        /// </summary>
        public bool IsGenerateSupports
        {
            get { return _isGenerateSupports; }
            set
            {
                _isGenerateSupports = value;
                _window.IsShowSupportOptions(_isGenerateSupports);
            }
        }

        /// <summary>
        /// Also cast straight to the enum; the raft label checkbox is enabled only for FullRaft.
        /// </summary>
        public int RaftTypeIndex
        {
            get
            {
                return (int)_raftType;
            }
            set
            {
                _window.SetElementInvalidValue(InvalidTargetElement.RaftType);

                _raftType = (RaftType)value;
                _window.IsEnableRaftLabel(_raftType == RaftType.FullRaft);

                _window.IsShowHeightAboveRaft(_orientation != ModelOrientation.None && _raftType != RaftType.None);
            }
        }

        /// <summary>
        /// Empty or negative input becomes 0, e.g. "-3" is stored as 0; there is no upper bound
        /// here, because the 0 to 10 range is checked in ValidateConfiguration. The validation
        /// display is reset only when the text parses.
        /// </summary>
        public string HeightAboveRaft {
            get {
                return _heightAboveRaft.ToString();
            }
            set {
                double newValue;
                if (double.TryParse(value, out newValue) || value == "") { 
                    _window.SetElementInvalidValue(InvalidTargetElement.HeightAboveRaft);

                    if (value == "" || newValue < 0) newValue = 0;

                    _previousHeightAboveRaftText = newValue.ToString();
                    _heightAboveRaft = newValue;
                }
            }
        }

        /// <summary>
        /// Empty input becomes 0 with no clamping, so clearing the box leaves 0, which fails the
        /// 0.5 minimum on save when supports are generated.
        /// </summary>
        public string Density
        {
            get {
                return _density.ToString();
            }
            set {
                double newValue;
                if (double.TryParse(value, out newValue) || value == "") {
                    _window.SetElementInvalidValue(InvalidTargetElement.Density);

                    if (value == "" ) newValue = 0;

                    _previousDensityText = newValue.ToString();
                    _density = newValue;
                }
            }
        }
        /// <summary>
        /// The constructor assigns "", so this starts at 0 and must be set to at least 0.1 before a
        /// save with supports enabled can pass.
        /// </summary>
        public string TouchpointSize
        {
            get {
                return _touchpointSize.ToString();
            }
            set {
                double newValue;
                if (double.TryParse(value, out newValue) || value == "") {
                    _window.SetElementInvalidValue(InvalidTargetElement.TouchpointSize);

                    if (value == "") newValue = 0;

                    _previousTouchpointSizeText = newValue.ToString();
                    _touchpointSize = newValue;
                }
            }
        }

        /// <summary>
        /// Names longer than 50 characters are dropped, both as typed and after any suffixing,
        /// which keeps the value within the limit ProfileNameChange enforces in the text box.
        /// </summary>
        public string ProfileName {
            get {
                return _profileName.ToString();
            }
            set {
                if (value.Length > 50) return;
                List<PrinterConfiguration> printerConfigurations = _parentWindow.GetConfigurations(true);

                // Appends " (1)" until no configuration from the parent has this name, unless it
                // is the edited profile's own name; with "Resin" and "Resin (1)" already present,
                // "Resin" becomes "Resin (1) (1)".
                while (value != _editedConfigOldName && printerConfigurations.Any(c => c.Name == value)) {
                    value += " (1)";
                }

                if (value.Length > 50) return;

                _window.SetElementInvalidValue(InvalidTargetElement.ProfileName);

                _previousProfileNameText = value;

                _profileName = value;
            }
        }

        public ICommand CancelProfileCommand { get; set; }
        public ICommand SaveProfileCommand { get; set; }

#endregion
        /// <summary>
        /// Index fields are set before the dropdowns are built, and the defaults are then assigned
        /// through the setters, so the window receives the matching visibility updates (custom
        /// orientation, height above raft, raft label).
        /// </summary>
        public ConfigurationEditorViewModel
            (IConfigurationEditorWindow window, IPrinterConfigurationsViewModel parentWindow, 
                List<SourceApplicationSetting> printerSettings): base(window)
        {
            _window = window ?? throw new ArgumentNullException(nameof(window));
            _parentWindow = parentWindow ?? throw new ArgumentNullException(nameof(parentWindow));

            _sourceApplicationIndex = 0;
            _printerIndex = 0;
            _materialIndex = 0;
            _templateIndex = 0;
            _layerThicknessIndex = 0;
            _printSettingIndex = 0;

            _window.SetupConfigurationDropdowns(printerSettings);

            CustomOrientationChanged = CustomOrientationChange;
            HeightAboveRaftValueChanged = HeightAboveRaftValueChange;
            DensityChanged = DensityChange;
            TouchpointSizeValueChanged = TouchpointSizeValueChange;
            ProfileNameChanged = ProfileNameChange;

            _isGenerateSupports = true;
            // Going through OrientationIndex and RaftTypeIndex, rather than the fields, makes the
            // window show or hide the custom orientation and height above raft fields for the
            // defaults.
            OrientationIndex = 0;
            CustomOrientation = "0";
            RaftTypeIndex = 0;
            HeightAboveRaft = "5";
            Density = "1";
            TouchpointSize = "";

            _profileName = "";

            CancelProfileCommand = new CommonCommand(CancelProfile);
            SaveProfileCommand = new CommonCommand(SaveProfile);
        }

        /// <summary>
        /// Empty text and a lone "-" are let through as unfinished input; otherwise the text must
        /// parse to a value in [-180, 180]. Typing a fourth digit after "180" gives 1805, so the
        /// box reverts to "180" with the caret put back at its index.
        /// </summary>
        private void CustomOrientationChange(object sender, TextChangedEventArgs e) {
            TextBox textBox = (TextBox)sender;
            string textBoxText = textBox.Text;
            double valueDouble;
            if (textBoxText == "" || textBoxText == "-" || (double.TryParse(textBoxText, out valueDouble) && valueDouble <= 180 && valueDouble >= -180)) {
                _previousCustomOrientationText = textBox.Text;
            }
            else {
                int caretIndex = textBox.SelectionStart;
                textBox.Text = _previousCustomOrientationText;
                textBox.SelectionStart = caretIndex;
            }
        }

        /// <summary>
        /// Same rollback as the orientation handler but with no range check; the 0 to 10 range is
        /// only checked on save. The Density and TouchpointSize handlers below follow the same
        /// pattern.
        /// </summary>
        private void HeightAboveRaftValueChange(object sender, TextChangedEventArgs e) {
            TextBox textBox = (TextBox)sender;
            string textBoxText = textBox.Text;
            double valueDouble;
            if (textBoxText == "" || textBoxText == "-" || double.TryParse(textBoxText, out valueDouble)) {
                _previousHeightAboveRaftText = textBox.Text;
            }
            else {
                int caretIndex = textBox.SelectionStart;
                textBox.Text = _previousHeightAboveRaftText;
                textBox.SelectionStart = caretIndex;
            }
        }

        private void DensityChange(object sender, TextChangedEventArgs e) {
            TextBox textBox = (TextBox)sender;
            string textBoxText = textBox.Text;
            double valueDouble;
            if (textBoxText == "" || textBoxText == "-" || double.TryParse(textBoxText, out valueDouble)) {
                _previousDensityText = textBox.Text;
            }
            else {
                int caretIndex = textBox.SelectionStart;
                textBox.Text = _previousDensityText;
                textBox.SelectionStart = caretIndex;
            }
        }

        private void TouchpointSizeValueChange(object sender, TextChangedEventArgs e) {
            TextBox textBox = (TextBox)sender;
            string textBoxText = textBox.Text;
            double valueDouble;
            if (textBoxText == "" || textBoxText == "-" || double.TryParse(textBoxText, out valueDouble)) {
                _previousTouchpointSizeText = textBox.Text;
            }
            else {
                int caretIndex = textBox.SelectionStart;
                textBox.Text = _previousTouchpointSizeText;
                textBox.SelectionStart = caretIndex;
            }
        }

        /// <summary>
        /// Caps the typed name at 50 characters, matching the limit in the ProfileName setter.
        /// </summary>
        private void ProfileNameChange(object sender, TextChangedEventArgs e) {
            if (((TextBox)sender).Text.Length <= 50) {
                _previousProfileNameText = ((TextBox)sender).Text;
            }
            else {
                int caretIndex = ((TextBox)sender).SelectionStart;
                ((TextBox)sender).Text = _previousProfileNameText;
                ((TextBox)sender).SelectionStart = caretIndex;
            }
        }

        private void CancelProfile(object obj) {
            Close();
        }

        /// <summary>
        /// On failed validation the dialog stays open with every invalid field marked; supportData
        /// stays null when supports are turned off.
        /// </summary>
        private void SaveProfile(object arg) {
            if (!ValidateConfiguration()) {
                return;
            }

            SupportData? supportData = null;
            if(IsGenerateSupports) {
                // Height above raft is sent as 0 when the orientation is None, since it does
                // not apply there.
                supportData = new SupportData(_raftType, IsRaftLabelEnabled, _orientation != ModelOrientation.None ? _heightAboveRaft : 0, IsBreakawaySupportsEnabled, _density, _touchpointSize, IsInternalSupportsEnabled, false);
            }

            // Text ending in " mm" has the suffix cut off and is parsed with the invariant
            // culture, so "0.05 mm" becomes "0.05"; any other text, or a number that fails to
            // parse, is stored as "ADAPTIVE".
            PrinterDropdownValues dropdownValues = _window.GetDropdownValues();

            string layerThickness;
            if(dropdownValues.layerThickness.EndsWith(" mm")) {
                string layerHeightStr = dropdownValues.layerThickness[..^3];
                layerThickness = double.TryParse(layerHeightStr, CultureInfo.InvariantCulture, out double layerHeight) ? 
                    layerHeight.ToString(CultureInfo.InvariantCulture) : "ADAPTIVE";
            }
            else {
                layerThickness = "ADAPTIVE";
            }

            PrinterConfiguration printerConfiguration = new PrinterConfiguration(dropdownValues.sourceApplication, dropdownValues.printer, dropdownValues.material, dropdownValues.template, 
                layerThickness, dropdownValues.printSetting, new PrinterConfigurations.Orientation(_orientation, _customOrientation), supportData, false, _isDefault, ProfileName);

            // The id is null unless LoadConfigIntoEditor ran, which is how the parent is told
            // whether the profile is new or an existing one.
            _parentWindow.ConfigurationEditingFinished(_editedConfigId, printerConfiguration);

            Close();
        }


        /// <summary>
        /// Records the id, old name and default flag before the window fills in the fields, so the
        /// old name is already exempt from the duplicate-name suffixing when ProfileName is set.
        /// </summary>
        public void LoadConfigIntoEditor(PrinterConfiguration printerConfiguration) {
            _isDefault = printerConfiguration.IsDefault;

            _editedConfigId = printerConfiguration.Id;
            _editedConfigOldName = printerConfiguration.Name;

            _window.LoadConfigIntoCreator(printerConfiguration);
        }

        /// <summary>
        /// Holds the guard flag around the window's rebuild, so index setters fired while the lists
        /// change do not call back into this method.
        /// </summary>
        private void UpdateConfigDropdowns() {
            _updatingDropdowns = true;

            _window.UpdateConfigurationDropdowns();

            _updatingDropdowns = false;
        }

        /// <summary>
        /// Maps each element to its error text; Template, Orientation and RaftType get an empty
        /// message, and any element not listed passes null.
        /// </summary>
        private void SetInvalid(InvalidTargetElement invalidElement) {
            string invalidText = invalidElement switch {
                InvalidTargetElement.Printer or
                InvalidTargetElement.Material or
                InvalidTargetElement.SourceApplication or
                InvalidTargetElement.LayerThickness or
                InvalidTargetElement.PrintSetting => "Cannot select \"ALL\"",

                InvalidTargetElement.Template => "",
                InvalidTargetElement.Orientation => "",
                InvalidTargetElement.RaftType => "",
                InvalidTargetElement.HeightAboveRaft => "Must be a number between 0 and 10",
                InvalidTargetElement.CustomOrientation => "Must be a number between -180 and 180",
                InvalidTargetElement.Density => "Must be a number bigger than 0.5",
                InvalidTargetElement.TouchpointSize => "Must be a number bigger than 0.1",
                InvalidTargetElement.ProfileName => "Cannot be empty!",
                _ => null
            };

            _window.SetElementInvalidValue(invalidElement, invalidText);
        }

        /// <summary>
        /// Every check runs even after one fails, so all invalid fields are marked in a single save
        /// attempt. The numeric checks parse the strings returned by the property getters.
        /// </summary>
        private bool ValidateConfiguration() {
            bool isValid = true;

            // Height above raft is only checked under the same condition that shows the field:
            // supports on, orientation not None and raft not None.
            if (IsGenerateSupports && _orientation != ModelOrientation.None && _raftType != RaftType.None) {
                if (!double.TryParse(HeightAboveRaft, out double heightAboveRaft) || heightAboveRaft < 0 || heightAboveRaft > 10) {
                    isValid = false;
                    SetInvalid(InvalidTargetElement.HeightAboveRaft);
                }
            }

            if (IsGenerateSupports) {
                if (!double.TryParse(Density, out double density) || density < 0.5) {
                    isValid = false;
                    SetInvalid(InvalidTargetElement.Density);
                }
            }

            if (IsGenerateSupports) {
                if (!double.TryParse(TouchpointSize, out double tpSize) || tpSize < 0.1) {
                    isValid = false;
                    SetInvalid(InvalidTargetElement.TouchpointSize);
                }
            }

            if (string.IsNullOrWhiteSpace(ProfileName)) {
                isValid = false;
                SetInvalid(InvalidTargetElement.ProfileName);
            }

            // Index 0 in any of these five dropdowns fails, each with the "Cannot select \"ALL\""
            // message.
            if (SourceApplicationIndex == 0) {
                isValid = false;
                SetInvalid(InvalidTargetElement.SourceApplication);
            }
            if(PrinterIndex == 0) {
                isValid = false;
                SetInvalid(InvalidTargetElement.Printer);
            }
            if(MaterialIndex == 0) {
                isValid = false;
                SetInvalid(InvalidTargetElement.Material);
            }
            if(LayerThicknessIndex == 0) {
                isValid = false;
                SetInvalid(InvalidTargetElement.LayerThickness);
            }
            if(PrintSettingIndex == 0) {
                isValid = false;
                SetInvalid(InvalidTargetElement.PrintSetting);
            }

            // Only checked for Custom orientation; writing the range as negated comparisons also
            // rejects NaN, which the setter can store because clamping NaN leaves it NaN.
            if (_orientation == ModelOrientation.Custom) {
                if(!double.TryParse(CustomOrientation, out double customOrientation) || !(customOrientation >= -180) || !(customOrientation <= 180)) {
                    isValid = false;
                    SetInvalid(InvalidTargetElement.CustomOrientation);
                }
            }

            return isValid;
        }
    }
}
