/*
 * Wraps another print command and, on a background STA thread, chooses the scene settings,
 * orientation, supports and printer for the first model before handing off to it. It reads the
 * saved configurations and asks the PreForm service for connected printers and per-application
 * settings. It then walks the default configurations that match the requested printer name and the
 * model's indication. The search ends at the first candidate whose scene settings and material fit
 * and for which a printer can be resolved, either from the registry default or from an online
 * printer of a supported product. A missing scene or printer only raises a tooltip, and the
 * wrapped command still runs unless setup stopped earlier.
 */
using PelbenoAPI.BL;
using LanlaZa.MiraVia.Integration.Infrastructure.Commands;
using LanlaZa.MiraVia.Integration.Infrastructure.Core;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing.Factories;
using LanlaZa.MiraVia.Integration.Server.Core;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Factories;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Preferences;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Server;
using PriraVia.CommonCAD;

namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Printing;

class DebugPrintCommand
    : ABasePrintCommand
{
    /// <summary>
    /// The Logger object
    /// </summary>
    private readonly CommonCADLog _logger;

    /// <summary>
    /// The log tooltip object.
    /// </summary>
    private readonly INotifyTooltip _tooltip;

    /// <summary>
    /// The BaseCommand object.
    /// </summary>
    private readonly IPrintCommand _baseCommand;

    /// <summary>
    /// The PreformServerService object.
    /// </summary>
    private readonly IPreformServerService _preformServerService;

    /// <summary>
    /// The PrinterConfigurationsWindow Factory object.
    /// </summary>
    private readonly IPrinterConfigurationsWindowFactory _configurationsWindowFactory;
    
    /// <summary>
    /// The Support Data Factory
    /// </summary>
    private readonly ISupportDataFactory _supportDataFactory;

    /// <summary>
    /// The logger, tooltip and service arguments are rejected with ArgumentNullException when null.
    /// </summary>
    public DebugPrintCommand(
        CommonCADLog logger,
        INotifyTooltip tooltip,
        IPrintCommand baseCommand,
        IPreformServerService preformServerService,
        IPrinterConfigurationsWindowFactory configurationsWindowFactory,
        ISupportDataFactory supportDataFactory)
        : base(baseCommand.PrintSettings)
    {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        _tooltip = tooltip ?? throw new ArgumentNullException(nameof(tooltip));
        _baseCommand = baseCommand ?? throw new ArgumentNullException(nameof(baseCommand));
        _preformServerService = preformServerService ?? throw new ArgumentNullException(nameof(preformServerService));
        _configurationsWindowFactory =
            configurationsWindowFactory ?? throw new ArgumentNullException(nameof(configurationsWindowFactory));
        _supportDataFactory = supportDataFactory ?? throw new ArgumentNullException(nameof(supportDataFactory));
    }

    /// <summary>
    /// Returns at once; the work runs on a new thread. The apartment state is set before Start
    /// because it cannot be changed once the thread is running. The caller gets no completion
    /// signal and sees no exception from the work.
    /// </summary>
    public override void Execute()
    {
        var worker = new Thread(ExecuteSynchronous);
        worker.SetApartmentState(ApartmentState.STA);
        worker.Start();

    }

    private static bool CorrectSourceApplication(IModel printModel)
    {
        return false;
    }

    /// <summary>
    /// Returns false when the model has no material name, or when the name already equals one of
    /// the printer's material labels. Otherwise it treats the name as a material code and looks for
    /// a material whose first material setting carries that code. If one is found, the label
    /// replaces the name, color and transparency are kept, and it returns true. Example: name "C1",
    /// labels {"Grey"}, and Grey's first setting has code "C1", so the model's material becomes
    /// "Grey".
    /// </summary>
    private bool CorrectMaterial(IModel printModel, PrinterType foundPrinter)
    {
        if (string.IsNullOrWhiteSpace(printModel.Material.Name)) return false;

        var materialName = printModel.Material.Name;
        if (foundPrinter.Materials.Select(m => m.Label).Contains(materialName)) return false;

        var foundMat = foundPrinter.Materials.FirstOrDefault(m => m.MaterialSettings.FirstOrDefault()?.SceneSettings.MaterialCode == materialName);

        if (foundMat != null)
        {
            printModel.Material = new ModelMaterial(foundMat.Label, printModel.Material.Color,
                printModel.Material.Transparency);
            return true;
        }

        _logger.WriteLog("Model material name/code doesn't exist.");

        return false;
    }

    /// <summary>
    /// Fills in the configuration's material only when the model has none. A name already present,
    /// even a different one, is left alone and false is returned. Because the model is changed in
    /// place, a name set for one candidate stays for every later candidate.
    /// </summary>
    private static bool SetModelMaterial(IModel model, string sourceApplication, string materialName, PrinterType foundPrinter)
    {
        bool corrected = false;

        // use the configuration's material when the model has none
        if (string.IsNullOrWhiteSpace(model.Material.Name)) {
            model.Material = new ModelMaterial(materialName, model.Material.Color, model.Material.Transparency);
            corrected = true;
        }

        return corrected;
    }

    private void ExecuteSynchronous()
    {
        // Only the first model drives the selection; First throws when the list is empty.
        var printModel = PrintSettings.Models.First();

        _logger.WriteLog(
            $"Sent model indication: \"{printModel.IndicationType}\", " +
            $"{(string.IsNullOrWhiteSpace(printModel.Material.Name) ? $"NO MATERIAL!" : $"material: ({printModel.Material.Name}, {printModel.Material.Color}, {printModel.Material.Transparency})")}");

        if (CorrectSourceApplication(printModel))
        {
            _logger.WriteLog($"Model indication corrected to:\"{printModel.IndicationType}\"");
        }


        var printConfigurations = _configurationsWindowFactory.GetExistingConfigurations();

        // reset sceneSettings and printerType for this print
        PrintSettings.Printer = null;
        // After this reset each value stays null or zero unless an accepted candidate below sets
        // it, and the checks after the loop rely on that.
        PrintSettings.SceneSettings = null;
        PrintSettings.Orientation = new Vector3();
        PrintSettings.SupportData = null;

        SceneSettings defaultSceneSettings = null;

        // With no saved configurations, the service setup and the search are skipped. Execution
        // then stops at the missing default scene settings error below.
        if (printConfigurations.Count > 0)
        {
            // On failure the method returns here, and the wrapped command is not executed.
            var found = _preformServerService.TrySetupPreformApi(out var foundPrinters, out var sourceApplicationSettings, out var ex);

            if (!found)
            {
                _tooltip.Show("Could not get printers",
                    "There was an error while getting the connected printers (check if the Pelbeno port is correct).",
                    TooltipIcon.Error);
          
                return;
            }

            // first we get default printer settings
            defaultSceneSettings = sourceApplicationSettings.SelectMany(ap => ap?.printerTypes ?? new()).SelectMany(pt => pt?.Materials ?? new()).SelectMany(m => m?.MaterialSettings ?? new())
                        .FirstOrDefault()?.SceneSettings;

            // The default scene settings just above come from the first entry found across all
            // applications, printer types, materials and material settings, with null lists
            // skipped. The registry defaults here are null when they cannot be read, which sends
            // every candidate straight to the online-printer lookup.
            var defaultPrinters = RegistryUtils.TryGetDefaultPrinters(out var result) ? result : null;

            // A candidate must be a default configuration for the requested printer name, and its
            // source application must be known and list the model's indication. ToList fixes the
            // candidate set, in configuration order, before the loop starts.
            foreach (var configuration in printConfigurations.Where(c =>
                         c.IsDefault && c.Printer == PrintSettings.PrinterName &&
                         XmlSettings.SourceApplications.TryGetValue(c.SourceApplication, out var sas) &&
                         sas.Contains(printModel.IndicationType)).ToList())
            {
                var targetPrinter = configuration.Printer;

                var printer = sourceApplicationSettings
                    .FirstOrDefault(sc => sc.SourceApplication == configuration.SourceApplication)?.printerTypes;

                var printerType = printer?
                    .FirstOrDefault(pt => pt.Label == targetPrinter);

                // The scene needs the configuration's material label, its print setting and a
                // layer thickness that SameLayerThicknessValue accepts; the first match wins.
                var scene = printerType?
                    .Materials.FirstOrDefault(ms => ms.Label == configuration.Material)?
                    .MaterialSettings.Select(ms => ms.SceneSettings).FirstOrDefault(cs =>
                        cs.PrintSetting == configuration.PrintSetting &&
                        configuration.SameLayerThicknessValue(cs.LayerThickness));

                if (scene == null)
                {
                    _logger.WriteLog(
                        $"WARN: Not suitable configuration: \"{configuration.Name}\" ({configuration.SourceApplication}, {configuration.Printer}, {configuration.Material})");

                    continue;
                }

                _logger.WriteLog(
                    $"Found maybe suitable configuration: \"{configuration.Name}\" ({configuration.SourceApplication}, {configuration.Printer}, {configuration.Material})");

                // The ! holds because a non-null scene could only come from a non-null
                // printerType.
                if (CorrectMaterial(printModel, printerType!))
                {
                    _logger.WriteLog($"Model material name corrected to:\"{printModel.Material.Name}\"");
                }

                if (SetModelMaterial(printModel, configuration.SourceApplication, configuration.Material, printerType!))
                {
                    _logger.WriteLog($"Model material name set to:\"{printModel.Material.Name}\"");
                }

                // A candidate whose material still differs from the model's after correction is
                // skipped before anything is assigned.
                if (printModel.Material.Name != configuration.Material) continue;
                
                // The scene and orientation stay set even if no printer is resolved below and the
                // loop continues; a later accepted candidate overwrites them.
                PrintSettings.SceneSettings = scene;
                PrintSettings.Orientation = configuration.orientation.ToVector();

                // assigns 3Shape supports from this configuration if not null and ignore supports is
                // off; otherwise none, so an earlier candidate's supports are not kept
                PrintSettings.SupportData = null;
                if (configuration.supportData != null && !configuration.supportData.isOffByDefault)
                {
                    PrintSettings.SupportData = _supportDataFactory.CreateSupportData(
                        configuration.supportData.raftType,
                        configuration.supportData.raftLabel,
                        configuration.supportData.raftHeight,
                        configuration.supportData.breakawaySupports,
                        configuration.supportData.density,
                        configuration.supportData.touchpointSize,
                        configuration.supportData.internalSupports
                    );
                }

                _logger.WriteLog("Found suitable config for print setting.");


                // use the registered default printer when defaults have been loaded
                if (defaultPrinters != null && defaultPrinters.TryGetValue(targetPrinter, out var printerId))
                {
                    // A registered id that is not among the found printers falls through to the
                    // product-name lookup below.
                    var currentPrinter = foundPrinters.FirstOrDefault(p => p.Id == printerId);

                    // proceed to the next op right away
                    if (currentPrinter != null)
                    {
                        PrintSettings.Printer = currentPrinter;
                        _logger.WriteLog($"Found suitable config for printer (default): \"{currentPrinter.Id}\"");
                        break;
                    }
                }

                // if we need to find printer credentials via API because defaults are off, or default is not found
                var printerProductTypes = printer?
                    .FirstOrDefault(pt => pt.Label == targetPrinter)?
                    .SupportedProductNames;

                // Repeats the printer type lookup; a null product-name list skips this candidate.
                if (printerProductTypes == null) continue;


                // Takes the first online printer whose product name is supported, in the order the
                // service returned the printers.
                var currentPreformPrinter = foundPrinters.FirstOrDefault(p => p.IsOnline && printerProductTypes.Contains(p.ProductName));

                if (currentPreformPrinter == null) continue;

                PrintSettings.Printer = currentPreformPrinter;
                _logger.WriteLog($"Found suitable config for printer: \"{currentPreformPrinter.Id}\"");

                break;
            }
        }

        // Checked before the per-print checks. With no configurations, or with no PreForm scene
        // data, the wrapped command never runs.
        if (defaultSceneSettings == null)
        {
            _logger.WriteLog("Error: No configuration found in scene settings");
            _tooltip.Show("No Print Profile in PreForm", "Check is the PreForm server program is working correctly.", TooltipIcon.Error);

            return;
        }
        PrintSettings.DefaultSceneSettings = defaultSceneSettings;

        // These two checks only warn; execution continues, and the wrapped command runs with
        // whatever is still null.
        if (PrintSettings.SceneSettings == null)
        {
            _logger.WriteLog("Error: No configuration that uses an existing print setting");
            _tooltip.Show("Print Profile Missing", "Please activate or create a matching print profile.", TooltipIcon.Error);
        }

        if (PrintSettings.Printer == null)
        {
            _logger.WriteLog("Error: No configuration that uses an existing printer");
            _tooltip.Show("Printer Unavailable", "No compatible printer or print profile was found.", TooltipIcon.Error);
        }


        try
        {
            _logger.WriteLog("Before Run Excecute command.");
            // Exceptions are caught here because nothing else on this worker thread would handle
            // them; only the message is logged.
            _baseCommand.Execute();
        } catch(Exception ex) {
            _logger.WriteLog("Error: " + ex.Message);
            _tooltip.Show("Printing error", "An error occurred while preparing the print.", TooltipIcon.Error);
        }
    }
}
