using System.Text.Json;
using Google.Protobuf;
using Grpc.Core;
using LanlaZa.MiraVia.Api.Protocol.V1;
using LanlaZa.MiraVia.Integration.Infrastructure.Core;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;
using LanlaZa.MiraVia.Integration.Server.Core;
using LanlaZa.MiraVia.Integration.Server.Infrastructure;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.PrinterConfigurations;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using PelbenoAPI.BL;
using Xunit;

namespace LanlaZa.MiraVia.Tests;

/// <summary>
/// StartJob as the CAD application sends it, through the print profiles to the PreForm server
/// stand-in and the PreForm app stand-in.
/// </summary>
public sealed class PrintJobTests : IDisposable
{
    /// <summary>
    /// WaitForOpenedFile reads this file as the path PreForm was opened with, and the constructor
    /// deletes it so a file left by an earlier test cannot satisfy the wait.
    /// </summary>
    private static readonly string OpenedRecord = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PreForm.opened.txt");

    private readonly PreFormServerStandIn _preform = new();
    /// <summary>
    /// The snapshot is taken before the constructor writes InstallFolder, so the original machine
    /// key comes back on dispose.
    /// </summary>
    private readonly RegistrySnapshot _machineRegistry = new(Registry.LocalMachine, @"SOFTWARE\WOW6432Node\Pelbeno\PreForm");
    private readonly ProgramHarness _program;
    private readonly List<string> _jobFolders = [];

    public PrintJobTests()
    {
        _program = new ProgramHarness(_preform.Port);
        using var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\WOW6432Node\Pelbeno\PreForm");
        // TrimEnd('/') drops the trailing slash of the base directory before the folder is stored.
        key.SetValue("InstallFolder", AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'));
        File.Delete(OpenedRecord);
    }

    public void Dispose()
    {
        _program.Dispose();
        _preform.Dispose();
        _machineRegistry.Dispose();
        // Only folders that exist are deleted, since a failed job may never have created its
        // folder.
        _jobFolders.Where(Directory.Exists).ToList().ForEach(f => Directory.Delete(f, true));
    }

    [Fact]
    public async Task StartJob_PreparesTheSceneWithTheDefaultProfile_ThenExportsAndOpensPreForm()
    {
        RegistryUtils.PreformAction = PreFormAction.OpenPreform;
        // A model already in the scene before the job starts; the job is expected to delete it, as
        // checked further down.
        var stale = await _program.Api.ImportModelAsync(PelbenoLocalApiTests.WriteCube(Path.GetTempPath(), "stale.stl", 5), ModelRepariBehaviour.IGNORE, null!);

        // Both items go out on one call, so they make up a single job with one id.
        var responses = await SendJob(("upper", Job("Form3B", IndicationType.ArchModel, "Grey V4", 1, 16)), ("lower", Job("Form3B", IndicationType.ArchModel, "Grey V4", 17, 32)));

        var jobId = Assert.Single(responses.Select(r => r.JobId).Distinct());
        Assert.Equal(new[] { "lower", "upper" }, responses.Select(r => r.Key).OrderBy(k => k));
        var folder = Path.Combine(JobManager.JobDataPath, jobId);
        // The started job's name is the full path of its folder under JobManager.JobDataPath.
        Assert.Equal(folder, Assert.Single(_program.StartedJobs).JobName);
        var exported = Path.Combine(Path.GetTempPath(), "LanlaZaServerExported.form");
        Assert.Equal(exported, WaitForOpenedFile());
        Assert.True(File.Exists(Path.Combine(folder, "ArchModel-1-16_rotated.stl")));
        Assert.True(File.Exists(Path.Combine(folder, "ArchModel-17-32_rotated.stl")));

        // Skip(1) drops the import of the stale model, leaving only the imports made by the job.
        var imports = Bodies("POST /scene/import-model/").Skip(1).ToList();
        // The rotated files are imported in the order the items were sent: upper first, then
        // lower.
        Assert.Equal(new[] { "ArchModel-1-16_rotated.stl", "ArchModel-17-32_rotated.stl" }.Select(f => Path.Combine(folder, f)), imports.Select(i => (string)i["file"]!));
        Assert.All(imports, i => Assert.Equal(new JObject { ["x"] = 0.0, ["y"] = 0.0, ["z"] = 0.0 }, i["orientation"]));
        Assert.All(imports, i => Assert.Equal("IGNORE", (string)i["repair_behavior"]!));
        // Two models still produce a single scene PUT, and it uses the default print setting.
        Assert.Equal(SceneJson("FORM-3B-0", "GREY-V4", "DEFAULT"), Assert.Single(Bodies("PUT /scene/")));
        Assert.Contains(_preform.Lines, l => l.StartsWith($"DELETE /scene/models/{stale.Id}/"));
        var supports = Bodies("POST /scene/auto-support/");
        Assert.Equal(2, supports.Count);
        // Both models get the same support settings, including a null breakaway flag.
        Assert.All(supports, s => Assert.Equal(
            ("FULL_RAFT", true, 0.4, 5.0, 1.0, 1.1, false, null),
            ((string)s["raft_type"]!, (bool)s["raft_label_enabled"]!, (double)s["touchpoint_size_mm"]!, (double)s["height_above_raft_mm"]!,
             (double)s["density"]!, (double)s["raft_thickness_mm"]!, (bool)s["internal_supports_enabled"]!, s["breakaway_structure_enabled"])));
        var layout = Assert.Single(Bodies("POST /scene/auto-layout/"));
        // A single auto-layout call covers all models, with optimize_for_two_models set.
        Assert.Equal(("ALL", true), ((string)layout["models"]!, (bool)layout["optimize_for_two_models"]!));
        Assert.Equal(exported, (string)Assert.Single(Bodies("POST /scene/save-form/"))["file"]!);
        // With OpenPreform the scene is saved and opened, never printed.
        Assert.DoesNotContain(_preform.Lines, l => l.StartsWith("POST /scene/print/"));
        Assert.Contains(_program.Tooltip.Shown, t => t.Title == "Opening Preform");
    }

    [Fact]
    public async Task StartJob_PrintsOnTheChosenPrinter_DefaultFromTheRegistryOrTheFirstOnline()
    {
        // With PrintFile the job sends the scene to a printer instead of opening PreForm.
        RegistryUtils.PreformAction = PreFormAction.PrintFile;
        // The registry default printer is keyed by the printer group name "Form 3B/3B+".
        RegistryUtils.TrySetDefaultPrinters(new Dictionary<string, string> { ["Form 3B/3B+"] = "Form3B-Lab3" });

        await SendJob(("model", Job("Form3B", IndicationType.ArchModel, "GREY-V4", 1, 16)));
        _preform.WaitForLine(l => l.StartsWith("PRINTED") && l.EndsWith("on Form3B-Lab3"));
        await SendJob(("splint", Job("Form4B", IndicationType.Splint, "Splint V1", 1, 16)));
        _preform.WaitForLine(l => l.StartsWith("PRINTED") && l.EndsWith("on Form4B-Lab2"));

        // Each print body names the chosen printer by its address, in the order the jobs were
        // sent.
        Assert.Equal(new[] { "127.0.0.3", "127.0.0.2" }, Bodies("POST /scene/print/").Select(p => (string)p["printer"]!));
        Assert.Equal(new[] { SceneJson("FORM-3B-0", "GREY-V4", "DEFAULT"), SceneJson("FORM-4B-0", "SPLINT-V1", "DEFAULT") }, Bodies("PUT /scene/"));
        // Index 1 is the splint import, turned 30 degrees about X, which matches the Splint V1
        // (Form 4B) preset and the "X" rotation axis.
        Assert.Equal(new JObject { ["x"] = 30.0, ["y"] = 0.0, ["z"] = 0.0 }, Bodies("POST /scene/import-model/")[1]["orientation"]);
        var splintSupports = Bodies("POST /scene/auto-support/")[1];
        // The splint profile's support data gives mini rafts, breakaway structures, internal
        // supports, a height of 2 mm above the raft and a raft thickness of 0.
        Assert.Equal(("MINI_RAFTS", true, true, 2.0, 0.0), ((string)splintSupports["raft_type"]!, (bool)splintSupports["breakaway_structure_enabled"]!,
            (bool)splintSupports["internal_supports_enabled"]!, (double)splintSupports["height_above_raft_mm"]!, (double)splintSupports["raft_thickness_mm"]!));
        // Neither print job calls auto-layout.
        Assert.Empty(Bodies("POST /scene/auto-layout/"));
        // No file was opened, because the action prints rather than opens.
        Assert.False(File.Exists(OpenedRecord));
    }

    [Fact]
    public async Task StartJob_WithNoMatchingProfile_RunsWithTheDefaultSceneSettingsAndTellsTheUser()
    {
        RegistryUtils.PreformAction = PreFormAction.OpenPreform;

        // No profile matches a Crown indication on this machine and material.
        await SendJob(("crown", Job("Form3B", IndicationType.Crown, "Grey V4", 11, 11)));
        WaitForOpenedFile();

        Assert.Equal(SceneJson("FORM-3B-0", "GREY-V4", "DEFAULT"), Assert.Single(Bodies("PUT /scene/")));
        // Without a profile the model is imported with zero orientation, and no auto-support call
        // follows.
        Assert.Equal(new JObject { ["x"] = 0.0, ["y"] = 0.0, ["z"] = 0.0 }, Assert.Single(Bodies("POST /scene/import-model/"))["orientation"]);
        Assert.Empty(Bodies("POST /scene/auto-support/"));
        // Two tooltips are shown: an error naming the missing profile, and a second saying no
        // printer is available.
        Assert.Contains(_program.Tooltip.Shown, t => t.Title == "Print Profile Missing" && t.Icon == TooltipIcon.Error);
        Assert.Contains(_program.Tooltip.Shown, t => t.Title == "Printer Unavailable");
    }

    [Fact]
    public async Task StartJob_WhenNoProfileFindsAPrinter_KeepsNoSupportsOfAnEarlierProfile()
    {
        RegistryUtils.PreformAction = PreFormAction.OpenPreform;
        // Both profiles fit the job, and no Form 3 is online. Mono's registry lists values by the
        // hash of their names, so the ids are fixed to keep the one with supports first.
        var ids = new[] { new Guid("00000000-0000-0000-0000-000000000001"), new Guid("00000000-0000-0000-0000-000000000002") };
        // The first profile has full-raft supports, and the second has none.
        RegistryUtils.TryAddConfigurationJson(Form3Profile("with supports", new SupportData(RaftType.FullRaft, true, 5, false, 1, 0.4, false, false)), ids[0]);
        RegistryUtils.TryAddConfigurationJson(Form3Profile("without supports", null), ids[1]);
        // The assertion checks that the registry lists the configurations in id order, so the
        // profile with supports is tried first.
        Assert.Equal(ids, RegistryUtils.ConfigurationJsons.Select(c => c.id));

        await SendJob(("model", Job("Form3", IndicationType.ArchModel, "Grey V4", 1, 16)));
        WaitForOpenedFile();

        Assert.Single(Bodies("PUT /scene/"));
        // The first profile found no printer, and its supports are not carried into the run that
        // goes ahead.
        Assert.Empty(Bodies("POST /scene/auto-support/"));
        Assert.Contains(_program.Tooltip.Shown, t => t.Title == "Printer Unavailable");
    }

    [Fact]
    public async Task StartJob_WhenThePreFormServerCantBeReached_ImportsNothingAndTellsTheUser()
    {
        // The API is moved to a free port where nothing listens, so the call that fetches printers
        // fails.
        _program.Api.SetAPIPort(PreFormServerStandIn.FreePort());

        await SendJob(("model", Job("Form3B", IndicationType.ArchModel, "Grey V4", 1, 16)));
        // WaitFor returns the tooltip as soon as it has been queued.
        var told = WaitFor(() => _program.Tooltip.Shown.FirstOrDefault(t => t.Title == "Could not get printers"));

        Assert.Equal(TooltipIcon.Error, told.Icon);
        Assert.Empty(Bodies("POST /scene/import-model/"));
    }

    [Fact]
    public async Task StartJob_WhenTheModelCantBeSaved_ImportsNothingAndTellsTheUser()
    {
        var job = Job("Form3B", IndicationType.ArchModel, "Grey V4", 1, 16);
        // Facet indices run from 0 to Count - 1, so setting V2Idx to Count points past the last
        // vertex, and saving the mesh fails.
        job.Mesh.Facets[0].V2Idx = job.Mesh.Vertices.Count;

        await SendJob(("model", job));
        var told = WaitFor(() => _program.Tooltip.Shown.FirstOrDefault(t => t.Title == "Printing error"));

        Assert.Equal(TooltipIcon.Error, told.Icon);
        Assert.Empty(Bodies("POST /scene/import-model/"));
    }

    [Fact]
    public async Task StartJob_WithNoItems_AnswersNothingAndStartsNoJob()
    {
        // With no items, the request stream is completed right away.
        var responses = await SendJob();

        Assert.Empty(responses);
        Assert.Empty(_program.StartedJobs);
    }

    [Fact]
    public async Task StartJob_WhenAMessageCantBeRead_AnswersAnErrorAndStartsNoJob()
    {
        // Identity marshallers send raw bytes, so the test can write a message the protobuf parser
        // will reject.
        var bytes = Marshallers.Create<byte[]>(b => b, b => b);
        var method = new Method<byte[], byte[]>(MethodType.DuplexStreaming, MiraViaIntegration.Descriptor.FullName, "StartJob", bytes, bytes);
        using var call = _program.Invoker.AsyncDuplexStreamingCall(method, null, new CallOptions());

        await call.RequestStream.WriteAsync(new StartJobRequest { Key = "model", JobData = Job("Form3B", IndicationType.ArchModel, "Grey V4", 1, 16) }.ToByteArray());
        // A lone 0xFF byte starts a varint that never ends, so it cannot be parsed as a
        // StartJobRequest.
        await call.RequestStream.WriteAsync([0xFF]);
        await call.RequestStream.CompleteAsync();

        // The parse error reaches the client as an RpcException, and the valid first item does not
        // start a job either.
        await Assert.ThrowsAsync<RpcException>(() => call.ResponseStream.MoveNext());
        Assert.Empty(_program.StartedJobs);
    }

    /// <summary>
    /// Builds a job for one machine, indication and material, with a cube mesh from
    /// PelbenoLocalApiTests.Cube(10), a mount direction along +Z and a white material.
    /// </summary>
    private static JobData Job(string machine, IndicationType indication, string material, int unnFrom, int unnTo) => new()
    {
        JobDescription = new JobDescription
        {
            MachineId = new MachineIdentifier { MachineModelId = machine, ManufacturerId = "Pelbeno" },
            IndicationType = indication,
            UnnFrom = unnFrom,
            UnnTo = unnTo,
        },
        Mesh = PelbenoLocalApiTests.Cube(10),
        MountDirection = new DirectionVector { Z = 1 },
        Material = new Api.Protocol.V1.Material { Id = material, Color = "FFFFFF", Translucency = "0" },
    };

    /// <summary>
    /// Serializes an unlocked default profile for "Form 3/3+" with flat orientation as registry
    /// JSON; IncludeFields makes sure its public fields are written.
    /// </summary>
    private static string Form3Profile(string name, SupportData? supports) => JsonSerializer.Serialize(
        new PrinterConfiguration("Model Builder Express", "Form 3/3+", "Grey V4", "custom", "0.1", "DEFAULT", new Orientation(ModelOrientation.Flat), supports, false, true, name),
        new JsonSerializerOptions { IncludeFields = true });

    /// <summary>
    /// The expected body of PUT /scene/, which always has a layer thickness of 0.1 mm.
    /// </summary>
    private static JObject SceneJson(string machineType, string materialCode, string printSetting) => new()
    {
        ["layer_thickness_mm"] = 0.1,
        ["machine_type"] = machineType,
        ["material_code"] = materialCode,
        ["print_setting"] = printSetting,
    };

    /// <summary>
    /// Writes every item before reading any response, then reads the stream to its end, so the call
    /// finishes before the test goes on.
    /// </summary>
    private async Task<List<StartJobResponse>> SendJob(params (string Key, JobData Data)[] items)
    {
        using var call = _program.Client.StartJob();
        foreach (var (key, data) in items)
        {
            await call.RequestStream.WriteAsync(new StartJobRequest { Key = key, JobData = data });
        }

        await call.RequestStream.CompleteAsync();
        var responses = new List<StartJobResponse>();
        while (await call.ResponseStream.MoveNext())
        {
            responses.Add(call.ResponseStream.Current);
        }

        // Items in one call share a job id, so Distinct keeps each folder once for cleanup.
        _jobFolders.AddRange(responses.Select(r => Path.Combine(JobManager.JobDataPath, r.JobId)).Distinct());
        return responses;
    }

    /// <summary>
    /// The bodies of the requests the stand-in printed for a call, in order.
    /// </summary>
    private List<JObject> Bodies(string call) =>
        _preform.Lines.Where(l => l.StartsWith(call + " ")).Select(l => JObject.Parse(l.Substring(call.Length + 1))).ToList();

    /// <summary>
    /// Waits until PreForm was opened and the stand-in's lines up to the export have arrived.
    /// </summary>
    private string WaitForOpenedFile()
    {
        // The record must hold a non-empty trimmed line, so an empty file does not end the wait.
        var opened = WaitFor(() => File.Exists(OpenedRecord) && File.ReadAllText(OpenedRecord).Trim() is { Length: > 0 } line ? line : null);
        // Output lines arrive asynchronously, so the test waits for the save-form line to be sure
        // every body up to the export has been queued.
        _preform.WaitForLine(l => l.StartsWith("POST /scene/save-form/"));
        return opened;
    }

    /// <summary>
    /// Tries up to 200 times with 50 ms between tries, about ten seconds in all; a null or default
    /// value counts as not ready yet.
    /// </summary>
    private static T WaitFor<T>(Func<T?> probe)
    {
        for (var i = 0; i < 200; i++)
        {
            if (probe() is { } value && !Equals(value, default(T)))
            {
                return value;
            }

            Thread.Sleep(50);
        }

        throw new TimeoutException();
    }
}
