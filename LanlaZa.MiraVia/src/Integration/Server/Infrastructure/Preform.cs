/*
 * Drives the local API to prepare a print from model files, then opens the result in the desktop
 * app, prints it, or both. RunPreFormAsync first checks that a print-only request names a printer.
 * SetupPrintSceneAsync then imports the models, removes any extra models the scene holds, adds
 * supports and lays the models out, all under a process-wide lock. After that, the scene is
 * exported to a fixed temp file and the app is launched, and/or the first model's file name is
 * sent to the printer. Most failures are logged, shown in a tooltip and returned as false.
 */
using PelbenoAPI.BL;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;
using System.Diagnostics;
using LanlaZa.MiraVia.Integration.Server.Core;
using LanlaZa.MiraVia.Integration.Infrastructure.Core;
using PriraVia.CommonCAD;

namespace LanlaZa.MiraVia.Integration.Server.Infrastructure
{
	internal static class Preform
	{
		/// <summary>
		/// Lets one job at a time set up the shared scene, so concurrent jobs do not mix models in
		/// it.
		/// </summary>
		private static readonly SemaphoreSlim _printerSetupLock = new(1, 1);

		/// <summary>
		/// Without breakaway supports, the raft is 1.1 thick for FULL_RAFT and 1.5 for any other
		/// raft type. With breakaway supports, the B variant is used with a zero raft. Both target
		/// only the given model.
		/// </summary>
		private static ASupportDataParams GetSupportDataParams(Model model, ISupportData supportData)
		{
			if (!supportData.BreakawaySupports)
			{
				return new SupportDataModelsParams
				{
					Models = [model.Id],
					Density = supportData.Density,
					RaftType = supportData.RaftType,
					RaftLabelEnabled = supportData.RaftLabel,
					TouchpointSize = supportData.TouchpointSize,
					InternalSupportsEnabled = supportData.InternalSupports,
					SlopeMultiplier = 1,
					HeightAboveRaft = supportData.HeightAboveRaft,
					RaftThickness = supportData.RaftType == "FULL_RAFT" ? 1.1 : 1.5,	//The k14 slicer only accepts these default values.
					ZCompressionCorrection = 0,
					EarlyLayerMerge = 0,
					OnlyMinima = false
				};
			}

			return new SupportDataModelsParamsB
			{
				Models = [model.Id],
				Density = supportData.Density,
				RaftType = supportData.RaftType,
				RaftLabelEnabled = supportData.RaftLabel,
				BreakawayStructureEnabled = supportData.BreakawaySupports,
				TouchpointSize = supportData.TouchpointSize,
				InternalSupportsEnabled = supportData.InternalSupports,
				SlopeMultiplier = 1,
				HeightAboveRaft = supportData.HeightAboveRaft,
				RaftThickness = 0,  //The k14 slicer only accepts these default values.
				ZCompressionCorrection = 0,
				EarlyLayerMerge = 0,
				OnlyMinima = false
			};
		}

		/// <summary>
		/// Any action other than the three listed leaves both flags false, so the scene is set up
		/// but neither opened nor printed.
		/// </summary>
		private static void UnpackPreformAction(PreFormAction preFormAction, out bool openPreform, out bool printFile)
		{
			openPreform = false;
			printFile = false;
			switch (preFormAction)
			{
				case PreFormAction.OpenPreform:
				{
					openPreform = true;
					break;
				}

				case PreFormAction.PrintFile:
				{
					printFile = true;
					break;
				}

				case PreFormAction.OpenAndPrint:
				{
					openPreform = true;
					printFile = true;
					break;
				}
			}
		}

		private static async Task<bool> OpenPreformPrivateAsync(CommonCADLog logger, IPelbenoLocalAPI localApi, INotifyTooltip tooltip)
		{
			// Every call uses the same temp file, so the previous export is deleted first; a
			// failed delete is only logged.
			var exportedFilePath = Path.Join(Path.GetTempPath(), "LanlaZaServerExported.form");
			try
			{
				if (File.Exists(exportedFilePath))
				{
					File.Delete(exportedFilePath);
				}

				logger.WriteLog($"Open in Preform: {exportedFilePath}");
			}
			catch (Exception)
			{
				logger.WriteLog($"Open in Preform: {exportedFilePath}. Can't delete existing file.");
			}

			try
			{
				// An export error is logged but not returned; the app is still launched, and the
				// result depends only on RunPreFormApp.
				await localApi.ExportAsync(exportedFilePath);
			}
			catch (Exception ex)
			{
				logger.WriteLog($"Open in Preform: {exportedFilePath}. Error: {ex.Message}.");
			}

			tooltip.Show("Opening Preform", "Opening Preform app.", TooltipIcon.Info);

			return RunPreFormApp(logger, exportedFilePath);
		}

		private static async Task<bool> PrintFilePrivateAsync(CommonCADLog logger, IPelbenoLocalAPI localApi, INotifyTooltip tooltip, IList<string> modelPaths, string printer)
		{
			logger.WriteLog($"Print to printer: \"{String.Join("\", \"", modelPaths)}\"");

			tooltip.Show("Printing started", $"File{(modelPaths.Count > 1 ? "s" : "")}: \"{String.Join("\", \"", modelPaths)}\"", TooltipIcon.Info);

			try
			{
				// Only the first path's file name is sent. An empty list makes First throw, which
				// is caught and returns false.
				await localApi.PrintAsync(printer, Path.GetFileName(modelPaths.First()));

				return true;
			}
			catch (Exception)
			{
				logger.WriteLog("Printing error");
				tooltip.Show("Printing error", $"An error ocured while trying to print.", TooltipIcon.Error);

				return false;
			}
		}

		public static async Task<bool> RunPreFormAsync(IPelbenoLocalAPI localApi, INotifyTooltip tooltip, IList<string> modelPaths, string printer, SceneSettings sceneSettings, Vector3 orientation, ISupportData supportData, PreFormAction preformAction, CommonCADLog logger)
		{
			UnpackPreformAction(preformAction, out var openPreform, out var printFile);

			// Only the print-only action is checked here. OpenAndPrint with a blank printer still
			// sets up the scene and opens it before the print step runs.
			if (preformAction == PreFormAction.PrintFile && string.IsNullOrWhiteSpace(printer))
			{
				logger.WriteLog("Only printing requested but printer is null.");
				tooltip.Show("Unable to print", "No printer was provided, and only printing was requested.", TooltipIcon.Warning);

				return false;
			}

			if (!await SetupPrintSceneAsync(localApi, tooltip, modelPaths, sceneSettings, orientation, supportData, logger))
			{
				return false;
			}

			var result = true;
			if (openPreform)
			{
				// Results are combined with &=, so both steps run and either failure makes the
				// call false. For example, open true and print false returns false.
				result &= await OpenPreformPrivateAsync(logger, localApi, tooltip);
			}

			if (printFile)
			{
				result &= await PrintFilePrivateAsync(logger, localApi, tooltip, modelPaths, printer);
			}

			return result;
		}

		private static async Task<bool> SetupPrintSceneAsync(IPelbenoLocalAPI localApi, INotifyTooltip tooltip, IList<string> modelPaths, SceneSettings sceneSettings, Vector3 orientation, ISupportData supportData, CommonCADLog logger)
		{
			// Checked before the lock is taken and not caught, so a blank path reaches the caller
			// as an ArgumentException.
			if (modelPaths.Any(string.IsNullOrWhiteSpace))
			{
				throw new ArgumentException("A model path is null or whitespace", nameof(modelPaths));
			}

			// The lock covers only scene setup; the export, launch and print in RunPreFormAsync
			// run after it has been released.
			await _printerSetupLock.WaitAsync();

			try
			{
				var models = new List<Model>();
				foreach (var modelPath in modelPaths)
				{
					models.Add(await localApi.ImportModelAsync(modelPath, ModelRepariBehaviour.IGNORE, orientation));
				}

				var responseScene = await localApi.UpdateSceneAsync(sceneSettings);
				// When the scene reports more models than were just imported, the extra ones are
				// deleted. For example, 2 imported and 5 listed removes the 3 ids not among the
				// imports.
				if (responseScene.Success && responseScene.Models.Count > models.Count)
				{
					var existingIds = models.Select(m => m.Id).ToList();
					var idsToRemove = responseScene.Models.Select(m => m.Id).Where(id => !existingIds.Contains(id)).ToList();
					foreach (var modelId in idsToRemove)
					{
						await localApi.DeleteModel(modelId);
					}
				}

				if (supportData != null)
				{
					foreach (var model in models)
					{
						await localApi.GenerateSupportsAsync(GetSupportDataParams(model, supportData));
					}
				}

				if (models.Count > 1)
				{
					// Layout runs only for two or more models, and the fourth argument is true
					// only when there are exactly two.
					await localApi.AutoLayoutAllModels(3, true, true, models.Count == 2, true);
				}

				// The lock is released on both the success and the error path, so a failed setup
				// does not block later jobs.
				_printerSetupLock.Release();
			}
			catch (Exception ex)
			{
				// Any failure from import through layout ends here: it is logged, shown as a
				// tooltip, and returned as false.
				_printerSetupLock.Release();
				logger.WriteLog($"Cannot set up scene, models : \"{String.Join("\", \"", modelPaths)}\". Error: {ex.Message}.");
				tooltip.Show("Scene setup failed", "Failed to setup the scene.", TooltipIcon.Error);

				return false;
			}

			return true;
		}

		private static bool RunPreFormApp(CommonCADLog logger, string path)
		{
			// A blank path returns false before any registry lookup.
			if (string.IsNullOrWhiteSpace(path))
			{
				logger.WriteLog($"'path' cannot be null or whitespace.");
				return false;
			}

			var processStartInfo = new ProcessStartInfo()
			{
				WindowStyle = ProcessWindowStyle.Maximized,
				UseShellExecute = false,
				Arguments = " \"" + path + "\""
			};

			// The install folder entry is tried first. If found, the launcher is preferred, then
			// the main executable. A missing main executable returns false without trying the
			// shell lookup below.
			if (RegistryUtils.TryGetValue(RegistryBaseKey.LocalMachine, @"SOFTWARE\WOW6432Node\Pelbeno\PreForm", "InstallFolder", out string? installFolder))
			{
				const string prelauncher = "PreFormLauncher.exe";
				const string preform = "PreForm.exe";
				{
					processStartInfo.FileName = Path.Combine(installFolder, prelauncher);
					if (File.Exists(processStartInfo.FileName))
					{
						Process.Start(processStartInfo);
						logger.WriteLog($@"Start process (WOW6432Node): {processStartInfo.FileName}");
						return true;
					}
				}
				{
					processStartInfo.FileName = Path.Combine(installFolder, preform);
					if (!File.Exists(processStartInfo.FileName))
					{
						logger.WriteLog($@"Can't find the file: {processStartInfo.FileName}");
						return false;
					}

					Process.Start(processStartInfo);
					logger.WriteLog($@"Start process (WOW6432Node): {processStartInfo.FileName}");
					return true;
				}
			}

			// As a fallback, the open command of the formFile class is read. Splitting on quotes
			// puts the first quoted segment at index 1, so "C:\App\run.exe" "%1" gives
			// C:\App\run.exe.
			if (RegistryUtils.TryGetValue(RegistryBaseKey.ClassesRoot, @"\formFile\shell\open\command", "", out string? commandLine))
			{
				var splitStr = commandLine.Split('\"');
				// A command with no quotes gives a single element and returns false without
				// logging.
				if (splitStr.Length <= 1)
				{
					return false;
				}

				processStartInfo.FileName = splitStr[1];
				if (!File.Exists(processStartInfo.FileName))
				{
					logger.WriteLog($@"Can't find the file: {processStartInfo.FileName}");
					return false;
				}

				Process.Start(processStartInfo);
				logger.WriteLog($@"Start process (shell): {processStartInfo.FileName}");
				return true;
			}

			return false;
		}
	}
}
