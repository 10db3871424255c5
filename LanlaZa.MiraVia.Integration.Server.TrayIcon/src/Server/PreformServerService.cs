/*
 * Manages the local preform server process and turns its API answers into the printer and material
 * choices this program offers. TryStartPreformServer kills any running PreFormServer processes,
 * starts a new one on the port from RegistryUtils and waits for it to listen. TrySetupPreformApi
 * queries the API through QueryPreformApi, restarting the server and retrying when the connection
 * fails. It then passes the printer types to FilterPrintSettings, which keeps only the printer and
 * material pairs listed in XmlSettings for each source application. TryGetOnlinePrinterTypes
 * builds on TrySetupPreformApi to report which of those printer types match an online device.
 */
namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Server;

using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using PelbenoAPI.BL;
using LanlaZa.MiraVia.Integration.Infrastructure.Core;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;
using LanlaZa.MiraVia.Integration.Server.Interfaces;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Preferences;
using PriraVia.CommonCAD;

public partial class PreformServerService : IPreformServerService, IQueryPrinters
{
    private const int PREFORM_SETUP_WAIT_MS = 10000;
    /// <summary>
    /// Number of extra queries made when the first query after a restart times out, so at most four
    /// queries follow a restart.
    /// </summary>
    private const int PREFORM_SETUP_MAX_TIMEOUT_RETRY = 3;

    private readonly CommonCADLog _logger;
    private readonly IPelbenoLocalAPI _localApi;

    public PreformServerService(CommonCADLog logger, IPelbenoLocalAPI localApi)
    {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        _localApi = localApi ?? throw new ArgumentNullException(nameof(localApi));
    }

    public bool TryStartPreformServer()
    {
        try
        {
            // The executable is looked up only under the Program Files folder; if it is missing,
            // the method logs and returns false without touching running processes.
            var preformServerExe = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Pelbeno", "PreFormServer", "PreFormServer.exe");
            if (!File.Exists(preformServerExe))
            {
                _logger.WriteLog("Error: Couldn't find the preform server at: " + preformServerExe);
                return false;
            }

            // Any PreFormServer instance already running is killed and awaited first; an exception
            // from Kill is caught by the catch below.
            foreach (Process process in Process.GetProcessesByName("PreFormServer"))
            {
                process.Kill();
                process.WaitForExit();
            }

            // When TryGetServerPort finds no stored port, the value of RegistryUtils.ServerPort is
            // used and assigned back to that property before the launch.
            if (!RegistryUtils.TryGetServerPort(out var serverPort))
            {
                serverPort = RegistryUtils.ServerPort;
                RegistryUtils.ServerPort = serverPort;
            }

            // The executable is started directly rather than through the shell, and the port goes
            // to it as the -p argument, e.g. " -p 5000" for port 5000.
            var startInfo = new ProcessStartInfo() { WindowStyle = ProcessWindowStyle.Minimized, UseShellExecute = false, FileName = preformServerExe, Arguments = $" -p {serverPort}" };
            var preformServer = Process.Start(startInfo);
            // A null process or one that has already exited counts as a failed start.
            if (preformServer == null || preformServer.HasExited)
            {
                _logger.WriteLog("Error: Couldn't start preform server process.");
                return false;
            }

            // Success is logged and returned only after WaitUntilListening returns for this
            // process and port.
            WaitUntilListening(preformServer, serverPort);
            _logger.WriteLog("Started preform server process.");
            return true;
        }
        catch (Exception ex)
        {
            // Every exception is logged and turned into false, so this method does not throw.
            _logger.WriteLog($"Error: Unexpected error while starting preform server: {ex}");
            return false;
        }
    }

    /// <summary>
    /// On every false return, exception is non-null, which matches the NotNullWhen(false)
    /// attribute; on true, printers and sceneSettings are both set.
    /// </summary>
    public bool TrySetupPreformApi([NotNullWhen(true)] out List<Device>? printers, [NotNullWhen(true)] out List<SourceApplicationSetting>? sceneSettings, [NotNullWhen(false)] out Exception? exception)
    {
        // Out parameters must be assigned on each return, and the early false returns below leave
        // sceneSettings at this default.
        sceneSettings = default!;

        if (!QueryPreformApi(out printers, out var unfilteredSceneSettings, out exception))
        {
            // Only a connection error triggers a restart: the innermost exception of an
            // AggregateException must be an HttpRequestException with ConnectionError. Any other
            // failure is logged and returned at once.
            if (exception is AggregateException aggregate && aggregate.GetBaseException() is HttpRequestException httpRequestException && httpRequestException.HttpRequestError == HttpRequestError.ConnectionError)
            {
                _logger.WriteLog("Error: Couldn't connect to preform server.");
                if (!TryStartPreformServer())
                {
                    _logger.WriteLog("Error: Couldn't restart preform server.");
                    return false;
                }

                // After a restart one query is made; only a TimeoutException leads to the retry
                // loop, and any other failure goes straight to the error below.
                var querySuccess = QueryPreformApi(out printers, out unfilteredSceneSettings, out exception);
                if (!querySuccess && exception is TimeoutException)
                {
                    // Each retry logs its count, e.g. "Retrying (1/3)...", and the loop stops at
                    // the first successful query.
                    for (int i = 0; i < PREFORM_SETUP_MAX_TIMEOUT_RETRY; i++)
                    {
                        _logger.WriteLog($"Preform server timed out. Retrying ({i + 1}/{PREFORM_SETUP_MAX_TIMEOUT_RETRY})...");
                        if (QueryPreformApi(out printers, out unfilteredSceneSettings, out exception))
                        {
                            querySuccess = true;
                            break;
                        }
                    }
                }

                if (!querySuccess)
                {
                    // A failure reported with a null exception is given an ArgumentNullException
                    // here, so exception is non-null whenever false is returned.
                    exception ??= new ArgumentNullException(nameof(sceneSettings), "Preform response is null");
                    _logger.WriteLog($"Error while setting up the restarted preform server: {exception}");
                    return false;
                }
            }
            else
            {
                exception ??= new ArgumentNullException(nameof(sceneSettings), "Preform response is null");
                _logger.WriteLog($"Error while setting up preform server: {exception}");
                return false;
            }
        }

        // A successful query can still return null settings; this is reported as
        // InvalidDataException, and printers stays as returned.
        if (unfilteredSceneSettings == null)
        {
            exception = new InvalidDataException("Returned scene settings were null");
            return false;
        }

        sceneSettings = FilterPrintSettings(unfilteredSceneSettings);
        return true;
    }

    public bool TryGetOnlinePrinterTypes([NotNullWhen(true)] out string[]? printerTypes)
    {
        // Fails whenever TrySetupPreformApi fails, and the exception from it is discarded.
        if (!TrySetupPreformApi(out var printers, out var sceneSettings, out _))
        {
            printerTypes = default;
            return false;
        }

        // Product names of online devices, deduplicated; offline devices contribute nothing.
        var onlinePrinterProductNames = printers.Where(p => p.IsOnline).Select(p => p.ProductName).Distinct().ToList();
        // A printer type label is kept when any of its SupportedProductNames belongs to an online
        // device. For example, a type labelled X that supports products A and B is kept when one
        // online printer reports A. Labels are deduplicated because the same type can appear under
        // several source applications.
        printerTypes = sceneSettings
                        .SelectMany(sa => sa.printerTypes)
                        .Where(pt => pt.SupportedProductNames.Any(spn => onlinePrinterProductNames.Contains(spn)))
                        .Select(pt => pt.Label)
                        .Distinct()
                        .ToArray();

        return true;
    }

    /// <summary>
    /// Builds one SourceApplicationSetting for each XmlSettings source application that has at
    /// least one printer type left after matching. For each application, it logs how many of the
    /// configured print settings matched the API data.
    /// </summary>
    private List<SourceApplicationSetting> FilterPrintSettings(List<PrinterType> unfilteredSceneSettings)
    {
        var sceneSettings = new List<SourceApplicationSetting>();
        foreach (var sourceApp in XmlSettings.SourceApplications.Keys)
        {
            var printSettings = XmlSettings.PrintSettings.Where(ps => ps.sourceApplication == sourceApp).ToList();
            // Source applications with no entries in XmlSettings.PrintSettings are skipped after a
            // log line and get no SourceApplicationSetting.
            if (printSettings.Count == 0)
            {
                _logger.WriteLog($"Added NO print settings for \"{sourceApp}\" source app:");
                foreach (var printSetting in printSettings)
                {
                    _logger.WriteLog($"\t- printer:\"{printSetting.printerName}\", material:\"{printSetting.materialName}\"");
                }
                continue;
            }

            var filteredPrintSettingsCount = 0;
            var addedPrintSettings = new List<(string printerName, string materialName)>();
            var printerTypes = new List<PrinterType>();
            foreach (var printerType in unfilteredSceneSettings)
            {
                // Print settings for this application whose printerName equals the API printer
                // type label; types with none are dropped.
                var filteredSettingsPrinter = printSettings.Where(fs => fs.printerName == printerType.Label).ToList();
                if (filteredSettingsPrinter.Count == 0)
                {
                    continue;
                }

                // Keeps the API materials whose label appears in one of those settings, so the
                // result carries the API material objects.
                var filteredSettingsMaterial = printerType.Materials.Where(m => filteredSettingsPrinter.Any(fs => fs.materialName == m.Label)).ToList();
                // When none of the configured materials exist for this printer type, every such
                // setting goes to the log list and the type is left out.
                if (filteredSettingsMaterial.Count == 0)
                {
                    addedPrintSettings.AddRange(filteredSettingsPrinter.Select(s => (s.printerName, s.materialName)));
                    continue;
                }

                // Some configured materials are unknown to the API. For example, settings for m1,
                // m2 and m3 against API materials m1 and m2 give 2 < 3, so the m3 setting goes to
                // the log list. addedPrintSettings collects only settings that did not match.
                if (filteredSettingsMaterial.Count < filteredSettingsPrinter.Count)
                {
                    var incorrectMaterialNames = filteredSettingsPrinter.Where(s => !printerType.Materials.Any(m => m.Label == s.materialName)).ToList();
                    addedPrintSettings.AddRange(incorrectMaterialNames.Select(s => (s.printerName, s.materialName)));
                }

                // The count grows by matched materials, not by settings, so in the example above
                // it adds 2.
                filteredPrintSettingsCount += filteredSettingsMaterial.Count;
                // A copy of the printer type carries only the matched materials, and the API
                // object's Materials list is left as it was.
                printerTypes.Add(new PrinterType()
                {
                    Label = printerType.Label,
                    BuildVolumeDimensions = printerType.BuildVolumeDimensions,
                    SupportedMachineTypeIds = printerType.SupportedMachineTypeIds,
                    SupportedProductNames = printerType.SupportedProductNames,
                    Materials = filteredSettingsMaterial,
                });
            }

            if (printerTypes.Count > 0)
            {
                sceneSettings.Add(new SourceApplicationSetting()
                {
                    SourceApplication = sourceApp,
                    printerTypes = printerTypes,
                });
            }

            // ONLY marks a partial match; with the example above the log reads "Added ONLY 2/3
            // print settings", ending in a colon when unmatched settings follow. Settings whose
            // printer name matches no API type count toward the total but are not listed.
            var onlyOrEmpty = filteredPrintSettingsCount < printSettings.Count ? "ONLY" : "";
            _logger.WriteLog($"Added {onlyOrEmpty} {filteredPrintSettingsCount}/{printSettings.Count} print settings for \"{sourceApp}\" source app{(addedPrintSettings.Count > 0 ? ':' : '.')}");
            foreach (var (printerName, materialName) in addedPrintSettings)
            {
                _logger.WriteLog($"\t- printer:\"{printerName}\", material:\"{materialName}\"");
            }
        }

        return sceneSettings;
    }
}
