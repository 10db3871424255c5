/*
 * Prints a set of models: it saves each model's rotated form as an STL file in the target folder,
 * chooses scene settings, then runs PreForm through the printer facade with those file names, the
 * printer address, orientation and support data, and blocks until that finishes. Any exception is
 * logged and rethrown to the caller.
 */
using PelbenoAPI.BL;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LanlaZa.MiraVia.Integration.Infrastructure.Core;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;
using LanlaZa.MiraVia.Integration.Server.Core;
using PriraVia.CommonCAD;

namespace LanlaZa.MiraVia.Integration.Server.Printing
{
  internal class PreFormPrinterService : IPrinterService
  {
    private readonly CommonCADLog _logger;

    private readonly IPrinterFacade _printerFacade;


    public PreFormPrinterService(CommonCADLog logger, IPrinterFacade printerFacade)
    {
      _logger = logger ?? throw new ArgumentNullException(nameof(logger));
      _printerFacade = printerFacade ?? throw new ArgumentNullException(nameof(printerFacade));
    }

    public void Print(IPelbenoLocalAPI localApi, INotifyTooltip tooltip, IPrintSettings printSettings, PreFormAction preformAction)
    {
      try
      {
          // Creates the folder and any missing parent folders; an existing folder is left as it
          // is.
          Directory.CreateDirectory(printSettings.TargetPath);

          foreach (var model in printSettings.Models)
          {
            // Each file is named from the model name, e.g. model "Crown" becomes
            // "Crown_rotated.stl"; two models with the same name get the same file name.
            _printerFacade.SaveStl(printSettings.TargetPath, model.RotatedModel, $"{model.ModelName}_rotated.stl");
          }


        _logger.WriteLog("STL is saved here: " + printSettings.TargetPath);


        var sceneSettings = printSettings.SceneSettings;
        if (sceneSettings == null)
        {
          _logger.WriteLog("Error: sceneSettings is null");
          // Falls back to the default scene settings; if those are also null, the logging below
          // throws and the catch logs and rethrows it.
          sceneSettings = printSettings.DefaultSceneSettings;
        }
        _logger.WriteLog("sceneSettings MachineType is set: " + sceneSettings.MachineType);
        _logger.WriteLog("sceneSettings PrintSettingis set: " + sceneSettings.PrintSetting);
        _logger.WriteLog("sceneSettings MaterialCode set: " + sceneSettings.MaterialCode);

        // When no printer device is set, an empty address is passed on.
        var printerIpAddress = printSettings.Printer?.IpAddress ?? "";

        // The file list is rebuilt with the same name pattern used when saving, so both must
        // change together.
        _printerFacade.RunPreFormAsync(_logger,
                                       localApi,
                                       tooltip,
                                       printSettings.TargetPath,
                                       new List<string>(printSettings.Models.Select(m => $"{m.ModelName}_rotated.stl")),
                                       printerIpAddress,
                                       sceneSettings,
                                       printSettings.Orientation,
                                       printSettings.SupportData,
                                       preformAction).Wait(); // We have to wait for RunPreFormAsync to complete, because it is running asynchrounously in another thread
      }
      catch (Exception ex)
      {
        // Any failure is logged and rethrown, so callers see that the print failed.
        _logger.WriteLog("Error in Print function" + ex.Message);
        throw;
      }
    }
  }
}
