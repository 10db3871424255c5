/*
 * Puts the integration server together the way the program does. It builds an Autofac container
 * from TrayIconModule with the logger instance, creates a PelbenoLocalAPI on the given port, loads
 * the settings and sets up a ServerActivatorService. The activator's print command factory and
 * tooltip are swapped for ones the tests can observe. Started jobs are queued from
 * NewJobStartedEvent. Start opens the gRPC server on a port and creates a new insecure loopback
 * channel, which Client, Invoker and VersionClient wrap. Dispose closes these in reverse and then
 * restores the current user's registry.
 */
using System.Collections.Concurrent;
using Autofac;
using Autofac.Core;
using Grpc.Core;
using LanlaZa.MiraVia.Api.Protocol.V1;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing.Factories;
using LanlaZa.MiraVia.Integration.Server.Core;
using LanlaZa.MiraVia.Integration.Server.Infrastructure;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Core.DependencyInjection;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Factories;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Preferences;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Printing;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Server;
using Microsoft.Win32;
using PelbenoAPI.BL;
using PelbenoAPI.BL.Impl;
using PriraVia.CommonCAD;

namespace LanlaZa.MiraVia.Tests;

/// <summary>
/// The server as Program.Main joins it, with the API pointed at the given port, a tooltip that
/// records what it shows, and a gRPC client playing the CAD application.
/// </summary>
public sealed class ProgramHarness : IDisposable
{
    /// <summary>
    /// The current user's PIC key is snapshotted and emptied before anything else runs, so the
    /// server starts from a first-run registry.
    /// </summary>
    private readonly RegistrySnapshot _registry = new(Registry.CurrentUser);
    private readonly ILifetimeScope _scope;
    private Channel? _channel;

    public PelbenoLocalAPI Api { get; }
    public PreformServerService PreformServer { get; }
    public ServerActivatorService Activator { get; }
    public RecordingTooltip Tooltip { get; } = new();
    public int GrpcPort { get; private set; }
    public ConcurrentQueue<NewJobStartedEventArgs> StartedJobs { get; } = new();

    public ProgramHarness(ushort apiPort)
    {
        var logger = new CommonCADLog("MiraViaIntegration.log");
        var builder = new ContainerBuilder();
        builder.RegisterModule<TrayIconModule>();
        builder.RegisterInstance(logger);
        var container = builder.Build();
        _scope = container.BeginLifetimeScope();

        Api = new PelbenoLocalAPI(apiPort);
        XmlSettings.Load();
        PreformServer = new PreformServerService(logger, Api);
        Activator = new ServerActivatorService(new Device { ProductName = "[DEFAULT_PRINTER]" }, logger, PreformServer);
        var windowFactory = new PrinterConfigurationsWindowFactory(logger, Api, PreformServer, new ConfigurationEditorWindowFactory(logger));
        // Resolve overrides constructor parameters by type: the API, the recording tooltip, and
        // any parameter of type IContainer, which receives the built container.
        var printFactory = _scope.Resolve<IPrintCommandFactory>(
            new TypedParameter(typeof(IPelbenoLocalAPI), Api),
            new TypedParameter(typeof(INotifyTooltip), Tooltip),
            new ResolvedParameter((param, ctx) => param.ParameterType == typeof(IContainer), (param, ctx) => container));
        Activator.PrintCommandFactory = new DebugPrintCommandFactory(logger, Tooltip, printFactory, PreformServer, windowFactory, _scope.Resolve<ISupportDataFactory>());
        // Every started job is queued here, so tests can check its folder name or that no job
        // started.
        Activator.NewJobStartedEvent += (_, e) => StartedJobs.Enqueue(e);
        // The server starts listening during construction, on a port that was free when it was
        // looked up.
        Start(PreFormServerStandIn.FreePort());
    }

    /// <summary>
    /// Each access creates a new client on the current channel, so a client taken before a later
    /// Start keeps the channel that Start shut down.
    /// </summary>
    public MiraViaIntegration.MiraViaIntegrationClient Client => new(_channel);

    public CallInvoker Invoker => new DefaultCallInvoker(_channel);

    public Api.Protocol.MiraViaMajorVersionCheck.MiraViaMajorVersionCheckClient VersionClient => new(_channel);

    /// <summary>
    /// Starts listening on the port, as the program does at start and after a settings change.
    /// </summary>
    public void Start(int port)
    {
        GrpcPort = port;
        // The server is started on the new port before the old channel is shut down and replaced.
        Activator.StartServer(new ServerSettings(port, false), Tooltip);
        _channel?.ShutdownAsync().Wait();
        _channel = new Channel($"127.0.0.1:{port}", ChannelCredentials.Insecure);
    }

    public void Dispose()
    {
        // The channel is shut down first, then the server, the API and the scope, and the registry
        // is restored last.
        _channel?.ShutdownAsync().Wait();
        Activator.StopServer();
        Api.Dispose();
        _scope.Dispose();
        _registry.Dispose();
    }
}

/// <summary>
/// Records each Show call in order without displaying anything, so tests can look for a title or an
/// icon.
/// </summary>
public sealed class RecordingTooltip : INotifyTooltip
{
    public ConcurrentQueue<(string Title, string Text, TooltipIcon Icon)> Shown { get; } = new();

    public void Show(string title, string text, TooltipIcon icon) => Shown.Enqueue((title, text, icon));
}
