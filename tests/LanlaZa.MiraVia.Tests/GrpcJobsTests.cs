using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Google.Protobuf;
using Grpc.Core;
using LanlaZa.MiraVia.Api.Protocol;
using LanlaZa.MiraVia.Api.Protocol.V1;
using LanlaZa.MiraVia.Integration.Infrastructure.Core;
using Xunit;

namespace LanlaZa.MiraVia.Tests;

public sealed class GrpcJobsTests : IDisposable
{
    private readonly PreFormServerStandIn _preform = new();
    private readonly ProgramHarness _program;

    public GrpcJobsTests()
    {
        _program = new ProgramHarness(_preform.Port);
    }

    public void Dispose()
    {
        _program.Dispose();
        _preform.Dispose();
    }

    [Fact]
    public void Connect_ListsPrinterTypesWithAnOnlinePrinterAndAPrintSetting()
    {
        var response = _program.Client.Connect(new ConnectRequest());

        Assert.Equal(1, response.ServerProtocolVersion);
        // Ids are sorted before comparing so that the test does not depend on the order in which
        // the server lists the types.
        Assert.Equal(new[] { "Form3B", "Form4B" }, response.MachineIds.Select(m => m.MachineModelId).OrderBy(id => id));
        Assert.All(response.MachineIds, m => Assert.Equal("Pelbeno", m.ManufacturerId));
    }

    [Fact]
    public void Connect_WithNoPreFormServerListening_GivesNoIdsAndNoError()
    {
        // A free port has nothing listening on it: Connect still answers with protocol version 1
        // and just lists no machines.
        _program.Api.SetAPIPort(PreFormServerStandIn.FreePort());

        var response = _program.Client.Connect(new ConnectRequest());

        Assert.Equal(1, response.ServerProtocolVersion);
        Assert.Empty(response.MachineIds);
    }

    [Fact]
    public void GetNeededData_AsksForMeshMountDirectionMaterialAndAnatomy()
    {
        var response = _program.Client.GetNeededData(new GetNeededDataRequest());

        Assert.True(response.Mesh && response.MountDirection && response.Material);
        Assert.True(response.AnatomyItemData.MarginLine && response.AnatomyItemData.ToothAnatomicalDirections);
        Assert.NotNull(response.SurgicalGuideData);
        Assert.NotNull(response.SplintData);
        Assert.NotNull(response.ScrewRetainedCrownData);
    }

    [Fact]
    public async Task GetJobStatuses_AnswersJobReceivedWithATimeStamp()
    {
        // This is a server stream, so it is read until it ends; it must carry exactly one status.
        using var call = _program.Client.GetJobStatuses(new JobStatusRequest());

        var statuses = new List<JobStatusResponse>();
        while (await call.ResponseStream.MoveNext())
        {
            statuses.Add(call.ResponseStream.Current);
        }

        var status = Assert.Single(statuses);
        Assert.Equal(JobStatus.JobReceivedSuccessfully, status.CurrentStatus);
        // The time stamp is read as UTC and must fall within the last minute.
        Assert.InRange(status.TimeStamp.ToDateTime(), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
    }

    [Fact]
    public void GetSupportedMajorVersions_IsOne()
    {
        var response = _program.VersionClient.GetSupportedMajorVersions(new GetSupportedMajorVersionsRequest());

        Assert.Equal(new[] { 1 }, response.ServerSupportedMajorVersions);
    }

    [Fact]
    public void Discovery_AnswersRequestsWithHostAndPort_AndIgnoresOtherDatagrams()
    {
        // Port 0 gives an ephemeral local port; the one-second timeout makes Receive throw a
        // SocketException instead of blocking when no answer comes.
        using var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        udp.Client.ReceiveTimeout = 1000;

        Assert.Equal((Dns.GetHostName(), _program.GrpcPort), Discover(udp));
        // Three 0xFF bytes are not a discovery request, so no reply is expected and Receive times
        // out; the discovery that follows shows the server kept answering after this.
        udp.Send([0xFF, 0xFF, 0xFF], 3, new IPEndPoint(IPAddress.Loopback, 6643));
        Assert.Throws<SocketException>(() => Receive(udp));
        Assert.Equal(_program.GrpcPort, Discover(udp).Port);
    }

    [Fact]
    public void StopServer_EndsListening_AndStartServerListensOnTheNewPort()
    {
        var oldPort = _program.GrpcPort;
        _program.Activator.StopServer();
        Assert.False(_program.Activator.ServerRunning);
        // Once stopped, the old port must refuse TCP connections.
        Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", oldPort));

        // After restarting on a new free port, both gRPC and discovery must report and use the new
        // port.
        _program.Start(PreFormServerStandIn.FreePort());
        using var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        udp.Client.ReceiveTimeout = 1000;

        Assert.Equal(1, _program.Client.Connect(new ConnectRequest()).ServerProtocolVersion);
        Assert.Equal(_program.GrpcPort, Discover(udp).Port);
    }

    [Fact]
    public void TrySetupPreformApi_StartsPreFormServerWhenTheConnectionIsRefused()
    {
        var folder = Path.Combine(Environment.CurrentDirectory, "Pelbeno", "PreFormServer");
        Directory.CreateDirectory(folder);
        foreach (var file in new[] { "PreFormServer.exe", "preformserver.json", "Newtonsoft.Json.dll" })
        {
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(folder, file), true);
        }

        // Installed as a program: Mono starts a relative path only when it is executable.
        Process.Start("chmod", $"+x {Path.Combine(folder, "PreFormServer.exe")}").WaitForExit();
        // The registry port and the API port are set to the same free port, so the first query is
        // refused and the server must be started on that port.
        var port = PreFormServerStandIn.FreePort();
        RegistryUtils.ServerPort = port;
        _program.Api.SetAPIPort(port);
        // Ids taken before the start let cleanup tell apart the processes this test started.
        var before = Process.GetProcesses().Select(p => p.Id).ToList();
        try
        {
            Assert.True(_program.PreformServer.TrySetupPreformApi(out var printers, out var settings, out _));
            Assert.Equal(4, printers.Count);
            Assert.NotEmpty(settings);
        }
        finally
        {
            // Cleanup runs in finally so the folder and any started server are removed even when
            // an assertion fails.
            Directory.Delete(Path.Combine(Environment.CurrentDirectory, "Pelbeno"), true);
            foreach (var started in Process.GetProcesses().Where(p => !before.Contains(p.Id)))
            {
                KillIfStandIn(started, port);
            }
        }
    }

    /// <summary>
    /// Reads the Linux /proc command line, with its NUL separators turned into spaces, and kills
    /// only a PreFormServer.exe started with "-p" and this port. An IOException, such as for a
    /// process that has already gone, is ignored.
    /// </summary>
    private static void KillIfStandIn(Process process, int port)
    {
        try
        {
            var commandLine = File.ReadAllText($"/proc/{process.Id}/cmdline").Replace('\0', ' ');
            if (commandLine.Contains("PreFormServer.exe") && commandLine.Contains($"-p {port}"))
            {
                process.Kill();
                process.WaitForExit(5000);
            }
        }
        catch (IOException)
        {
        }
    }

    /// <summary>
    /// Sends a discovery request, again while no answer comes: the discovery server binds its port
    /// on a task of its own, a moment after the server starts.
    /// </summary>
    private static (string Host, int Port) Discover(UdpClient udp)
    {
        var request = new ComponentDiscoveryRequest().ToByteArray();
        // At most five attempts: the filter lets the fifth SocketException escape to the caller.
        for (var attempt = 1; ; attempt++)
        {
            udp.Send(request, request.Length, new IPEndPoint(IPAddress.Loopback, 6643));
            try
            {
                var response = ComponentDiscoveryResponse.Parser.ParseFrom(Receive(udp));
                return (response.Host, response.Port);
            }
            catch (SocketException) when (attempt < 5)
            {
            }
        }
    }

    private static byte[] Receive(UdpClient udp)
    {
        // The endpoint is only a placeholder that Receive fills with the sender's address.
        var from = new IPEndPoint(IPAddress.Any, 0);
        return udp.Receive(ref from);
    }
}
