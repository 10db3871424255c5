/*
 * Turns incoming jobs into print commands and reports which printers can take them. StartJob
 * builds a fresh dependency container for each call, wraps each item's mesh, mount direction and
 * material in an StlModel, raises NewJobStartedEvent, then hands the models to a print command
 * from the injected factory and runs it. MachineIds asks for the online printers on every read and
 * turns their display names into model ids with GetPrinterId. StartJob turns an incoming model id
 * back into a display name with GetPrinterName. All jobs share one export root, JobDataPath.
 */
using Autofac;
using Google.Protobuf.WellKnownTypes;
using LanlaZa.MiraVia.Integration.Infrastructure.Commands;
using LanlaZa.MiraVia.Integration.Server.Core;
using LanlaZa.MiraVia.Integration.Server.Core.DependencyInjection;
using LanlaZa.MiraVia.Integration.Server.Interfaces;
using LanlaZa.MiraVia.Integration.Server.Printing;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing.Factories;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;
using PelbenoAPI.BL;
using Grpc.Core;
using LanlaZa.MiraVia.Api.Protocol.V1;
using PriraVia.CommonCAD;

namespace LanlaZa.MiraVia.Integration.Server.Infrastructure
{
	public class JobManager
	{
		private readonly IPrintCommandFactory _printCommandFactory;
		private readonly Device _defaultPrinter;
		private readonly CommonCADLog _logger;
		private readonly IQueryPrinters _queryPrinters;
		/// <summary>
		/// Recomputed on every read, so each access queries the printers again and logs one line
		/// per printer. Any failure yields an empty list.
		/// </summary>
		public List<MachineIdentifier> MachineIds => GetMachineIds();
		public List<String> ManufacturerIds => ["Pelbeno"];

		public JobManager(IPrintCommandFactory printCommandFactory, Device defaultPrinter, CommonCADLog logger, IQueryPrinters queryPrinters)
		{
			// Every dependency is required; a null argument throws before the object can be used.
			_printCommandFactory = printCommandFactory ?? throw new ArgumentNullException(nameof(printCommandFactory));
			_defaultPrinter = defaultPrinter ?? throw new ArgumentNullException(nameof(defaultPrinter));
			_logger = logger ?? throw new ArgumentNullException(nameof(logger));
			_queryPrinters = queryPrinters ?? throw new ArgumentNullException(nameof(queryPrinters));
		}

		public async Task<GetNeededDataResponse> GetNeededData(GetNeededDataRequest request)
		{
			// A fixed answer that ignores the request: it asks for mesh, mount direction and
			// material, plus margin line and tooth directions for anatomy items.
			return new GetNeededDataResponse
			{
				Mesh = true,
				MountDirection = true,
				Material = true,
				SurgicalGuideData = new(),
				AnatomyItemData = new()
				{
					MarginLine = true,
					ToothAnatomicalDirections = true
				},
				SplintData = new(),
				ScrewRetainedCrownData = new()
			};
		}

		public Dictionary<string, string> StartJob(Dictionary<string, JobData> items)
		{
			// An empty batch returns an empty map without building a container, raising the event
			// or running a command.
			if (items.Count == 0)
			{
				return [];
			}

			var output = new Dictionary<string, string>();

			// One name is shared by every item in the batch, so all ids in the returned map point
			// to the same job and folder under JobDataPath.
			var jobName = Guid.NewGuid().ToString();
			var exportPath = Path.Combine(JobDataPath, jobName);

			// A fresh container is built per job and disposed with its scope, so services resolved
			// here do not outlive this call.
			var builder = new ContainerBuilder();
			builder.RegisterModule<ServerModule>();

			using (var container = builder.Build())
			using (var scope = container.BeginLifetimeScope())
			{
				// The printer is taken from the first enumerated item whose model id gives a
				// non-blank name, and later items' ids are then ignored. For example, Form4 then
				// Form3 gives Form 4 for the whole batch.
				var printerName = string.Empty;
				var models = new List<IModel>();
				foreach ((var id, var data) in items)
				{
					if (string.IsNullOrWhiteSpace(printerName))
					{
						printerName = GetPrinterName(data.JobDescription.MachineId.MachineModelId);
					}

					// Model names join the indication, UnnFrom and UnnTo with hyphens. For
					// example, indication Crown with 11 and 11 gives Crown-11-11.
					var indicationType = Convert.ToString(data.JobDescription.IndicationType);
					models.Add(new StlModel(data.Mesh, data.MountDirection, scope.Resolve<IPrinterFacade>())
					{
						Material = new ModelMaterial(data.Material.Id, data.Material.Color, data.Material.Translucency),
						ModelName = $"{indicationType}-{Convert.ToString(data.JobDescription.UnnFrom)}-{Convert.ToString(data.JobDescription.UnnTo)}",
						IndicationType = indicationType
					});

					output[id] = jobName;
				}

				// Subscribers receive the export path, and they are told before the command runs.
				NewJobStartedEvent?.Invoke(this, new NewJobStartedEventArgs(exportPath));

				var commandInvoker = scope.Resolve<ICommandInvoker>();
				// The command is built and executed inside the using blocks, so it runs while the
				// scope that supplied each model's printer facade is still alive.
				commandInvoker.SetCommand(_printCommandFactory.CreatePrintCommand(exportPath, printerName, models, _defaultPrinter), _logger);
				commandInvoker.ExecuteCommand();
			}

			return output;
		}

		public event EventHandler<NewJobStartedEventArgs>? NewJobStartedEvent;

		/// <summary>
		/// Set once per process by GetExportPath, which also creates the folder if it is missing.
		/// </summary>
		public readonly static string JobDataPath = GetExportPath();

		/// <summary>
		/// Sends a single JobReceivedSuccessfully status stamped with the current UTC time and then
		/// completes.
		/// </summary>
		public static async Task SendJobStatusUpdatesForJob(IServerStreamWriter<JobStatusResponse> responseStream)
		{
			await responseStream.WriteAsync(new JobStatusResponse
			{
				TimeStamp = Timestamp.FromDateTime(DateTime.UtcNow),
				CurrentStatus = JobStatus.JobReceivedSuccessfully
			});
		}

		private static string GetExportPath()
		{
			var folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Pelbeno", "Integration", "Jobs");
			if (!Directory.Exists(folderPath))
			{
				Directory.CreateDirectory(folderPath);
			}

			return folderPath;
		}

		private static string GetPrinterId(string printerName)
		{
			// Names that are not "Form " followed by a digit from 2 to 4 only lose their spaces.
			// For example, Form 1 gives Form1.
			if (!printerName.StartsWith("Form ") || printerName.Length < 6 || !Int32.TryParse(printerName.AsSpan(5, 1), out var version) || version < 2 || version > 4)
			{
				return printerName.Replace(" ", "");
			}

			// The suffix after "Form " picks the id, so Form 3B/3B+ gives Form3B. An unlisted
			// suffix such as 4X falls back to removing spaces, giving Form4X.
			return printerName[5..] switch
			{
				"2" => "Form2",
				"3/3+" => "Form3",
				"3B/3B+" => "Form3B",
				"3L" => "Form3L",
				"3BL" => "Form3BL",
				"4" => "Form4",
				"4B" => "Form4B",
				"4L" => "Form4L",
				"4BL" => "Form4BL",
				_ => printerName.Replace(" ", ""),
			};
		}

		// Maps Pelbeno internal device ids to public Printer ids
		private static string GetPrinterName(string printerId)
		{
			// Ids that are not "Form" followed by a digit from 2 to 4, such as Form1, come back
			// unchanged.
			if (!printerId.StartsWith("Form") || printerId.Length < 5 || !Int32.TryParse(printerId.AsSpan(4, 1), out var version) || version < 2 || version > 4)
			{
				return printerId;
			}

			// For example, Form3 gives Form 3/3+. An unlisted suffix returns the id as it is.
			return printerId[4..] switch
			{
				"2" => "Form 2",
				"3" => "Form 3/3+",
				"3B" => "Form 3B/3B+",
				"3L" => "Form 3L",
				"3BL" => "Form 3BL",
				"4" => "Form 4",
				"4B" => "Form 4B",
				"4L" => "Form 4L",
				"4BL" => "Form 4BL",
				_ => printerId,
			};
		}

		private List<MachineIdentifier> GetMachineIds()
		{
			try
			{
				// A false result and a thrown exception both end in a logged message and an empty
				// list, so callers see the same result as when no printers are online.
				if (!_queryPrinters.TryGetOnlinePrinterTypes(out var printerNames))
				{
					_logger.WriteLog("There was an error while getting the connected printers (check if the Pelbeno port is correct).");
					return [];
				}

				var identifiers = new List<MachineIdentifier>();
				foreach (var printerName in printerNames)
				{
					var printerId = GetPrinterId(printerName);
					identifiers.Add(new MachineIdentifier
					{
						MachineModelId = printerId,
						ManufacturerId = "Pelbeno"
					});

					_logger.WriteLog("MachineModelId: " + printerId + ". ManufacturerId: Pelbeno");
				}

				return identifiers;
			}
			catch (Exception ex)
			{
				_logger.WriteLog("Error while getting the connected printers: " + ex);
				return [];
			}
		}
	}
}
