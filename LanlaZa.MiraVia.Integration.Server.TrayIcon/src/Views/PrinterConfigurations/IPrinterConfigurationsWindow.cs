/*
 * Declares the contract a printer-configurations window offers its callers, plus two enums: model
 * orientation choices and the input fields that validation can flag. Callers pass an
 * IPelbenoLocalAPI into setup and login, read default printers back as a string dictionary, and
 * send configurations in for validation.
 */
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.ConfigurationEditor;
using PelbenoAPI.BL;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.PrinterConfigurations
{
    public enum ModelOrientation
    {
        Flat,
        Vertical,
        None,
        Custom
    }

    /// <summary>
    /// Pairs with SetElementInvalidValue, so a validation message can be tied to one specific input
    /// on the window.
    /// </summary>
    public enum InvalidTargetElement
    {
        Printer,
        Material,
        SourceApplication,
        Template,
        LayerThickness,
        PrintSetting,
        Orientation,
        CustomOrientation,
        GenerateSupports,
        RaftType,
        RaftLabel,
        BreakawaySupports,
        HeightAboveRaft,
        Density,
        TouchpointSize,
        InternalSupports,
        ProfileName,
        PICPort,
        IsListenOnPort,
        PelbenoPort
    }

    public interface IPrinterConfigurationsWindow : Common.IWindow
    {
        bool IsSuccessfullySetup { get; }
        void SetupDefaultPrinterDropdowns(IPelbenoLocalAPI localApi);
        void UpdateConfigurationsTable();
        void SetElementInvalidValue(InvalidTargetElement element, string message);
        /// <summary>
        /// Returns only the editor's view model, so callers drive a new editor without depending on
        /// its window type.
        /// </summary>
        IConfigurationEditorViewModel ShowNewConfigEditorWindow();
        void CloseAllEditorWindows();
        Task<bool> Login(IPelbenoLocalAPI localApi);
        Dictionary<string, string> GetDefaultPrinters();
        void ValidateConfiguration(PrinterConfiguration configuration);
        void ValidateConfigurations(ICollection<PrinterConfiguration> configurations);
        /// <summary>
        /// The state is a plain int with no enum, so its accepted values are defined by each
        /// implementation.
        /// </summary>
        void SetSettingsButtonState(int state);
        void SetupColors(bool setupColorPickers);
        void RefreshConfigurationsTable();
    }
}
