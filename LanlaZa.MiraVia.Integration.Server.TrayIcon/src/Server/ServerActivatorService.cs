/*
 * Hosts the gRPC integration server and a discovery server for one selected printer. StartServer
 * requires PrintCommandFactory to be set, resolves the port from ServerSettings and the
 * command-line defaults, then builds a JobManager for the current Printer. That JobManager and a
 * version-check service are bound into a Grpc.Core Server. Job start events from the JobManager
 * are raised again as NewJobStartedEvent. Setting Printer while running restarts the server with
 * the last settings and tooltip, and StopServer or Dispose cancel discovery and wait for both
 * servers to stop.
 */
namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Server;

using CommandLine;
using Grpc.Core;
using LanlaZa.MiraVia.Api.Protocol;
using LanlaZa.MiraVia.Api.Protocol.V1;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing.Factories;
using LanlaZa.MiraVia.Integration.Server.Core;
using LanlaZa.MiraVia.Integration.Server.Infrastructure;
using PelbenoAPI.BL;
using PriraVia.CommonCAD;

public class ServerActivatorService : IDisposable
{
    /// <summary>
    /// 1 GiB, that is 1073741824 bytes, used as the gRPC maximum receive message size; the value
    /// still fits in an int.
    /// </summary>
    public const int MaxMessageLength = 1 * 1024 * 1024 * 1024;

    private readonly CommonCADLog _logger;

    private readonly IPreformServerService _preformServerService;

    private ServerSettings? _serverStartSettings;
    private Task? _discoveryTask;
    private Server? _server;
    private CancellationTokenSource? _cancellationTokenSource;
    /// <summary>
    /// Set only after Server.Start succeeds and cleared by StopServer; Dispose and the Printer
    /// setter both read it.
    /// </summary>
    private bool _isServerRunning;
    private INotifyTooltip? _tooltip;
    private Device? _printer;

    public event EventHandler<NewJobStartedEventArgs>? NewJobStartedEvent;

    public IPrintCommandFactory? PrintCommandFactory { get; set; }

    public Device? Printer
    {
        get => _printer;
        set
        {
            // A null assignment is ignored and keeps the previous printer.
            if (value == null)
            {
                return;
            }
            _printer = value;

            // The running server holds a JobManager built for the old printer, so it is restarted
            // with the last settings and tooltip to use the new one.
            if (_isServerRunning)
            {
                StopServer();
                StartServer(_serverStartSettings!, _tooltip!);
            }
        }
    }

    /// <summary>
    /// Falls back to 30151 until a StartServer call has stored settings.
    /// </summary>
    public int PortNumber => _serverStartSettings?.Port ?? 30151;

    public bool ServerRunning => _isServerRunning;

    public ServerActivatorService(Device defaultPrinter, CommonCADLog logger, IPreformServerService preformServerService)
    {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        // The null check runs before the setter; nothing is running yet, so the setter only stores
        // the printer.
        Printer = defaultPrinter ?? throw new ArgumentNullException(nameof(defaultPrinter));
        _preformServerService = preformServerService ?? throw new ArgumentNullException(nameof(preformServerService));
    }

    public void StartServer(ServerSettings serverSettings, INotifyTooltip notifyTooltip)
    {
        ArgumentNullException.ThrowIfNull(serverSettings, nameof(serverSettings));

        _tooltip = notifyTooltip;
        _serverStartSettings = serverSettings;

        if (PrintCommandFactory == null)
        {
            throw new InvalidOperationException("Could not start server before a print command factory not assigned to it.");
        }

        var cmdOptions = new CommandLineOptions();
        // Parses an empty argument list into cmdOptions, so it holds the CommandLineOptions
        // defaults; a non-zero settings port then replaces the default port.
        var result = Parser.Default.ParseArguments<CommandLineOptions>(() => cmdOptions, Array.Empty<string>());
        if (_serverStartSettings.Port != 0)
        {
            cmdOptions.Port = _serverStartSettings.Port;
        }
        // The private overload runs only when parsing succeeded.
        result.WithParsed(StartServer);
    }

    public void StopServer()
    {
        // Dispose runs first because it checks _isServerRunning to decide whether to wait for
        // shutdown.
        Dispose();
        _isServerRunning = false;
    }

    private void StartServer(CommandLineOptions options)
    {
        var port = options.Port;
        // With IsListenOnPort set, the settings port takes precedence over the parsed option.
        if (_serverStartSettings!.IsListenOnPort)
        {
            port = _serverStartSettings.Port;
        }

        var jobManager = new JobManager(PrintCommandFactory!, Printer!, _logger, _preformServerService);
        jobManager.NewJobStartedEvent += OnNewJobStarted;

        var grpcChannelOptions = new List<ChannelOption>()
        {
            new("grpc.max_receive_message_length", MaxMessageLength)
        };

        // Listens on all IPv4 interfaces without TLS and uses the 1 GiB receive limit.
        _server = new Server(grpcChannelOptions)
        {
            Services =
            {
                MiraViaIntegration.BindService(new GrpcServer(jobManager, _logger)),
                MiraViaMajorVersionCheck.BindService(new MiraViaMajorVersionCheckGrpcServer()),
            },
            Ports = { new ServerPort("0.0.0.0", port, ServerCredentials.Insecure) }
        };

        try
        {
            _server.Start();
            _isServerRunning = true;

            _cancellationTokenSource = new CancellationTokenSource();
            var discoveryServer = new PartnerComponentDiscoveryServer();
            _discoveryTask = discoveryServer.Start(port, _cancellationTokenSource.Token);

            // A real printer gets a ready message naming its Id; the default printer name gets a
            // generic message with the port.
            if (Printer != null && Printer.ProductName != Constants.DEFAULT_PRINTER_NAME)
            {
                _tooltip!.Show("Ready to print", " " + Printer.Id + " is ready to receive its next print job from valnoBex Produce.", TooltipIcon.Info);
            }
            else
            {
                _tooltip!.Show("Start successfully", $"Integration component server listening on port: {port}", TooltipIcon.Info);
            }

            _logger.WriteLog("Server started successfuly.");
        }
        catch (Exception ex)
        {
            // Start failures are logged and shown in the tooltip rather than thrown, and
            // _isServerRunning stays false.
            _logger.WriteLog("Server starting error: " + ex.ToString());
            _tooltip!.Show("Server does not start successfully", $"Integration component server tried listening on port: {port}. Message: {ex.Message}", TooltipIcon.Error);
        }
    }

    private void OnNewJobStarted(object? sender, NewJobStartedEventArgs e)
    {
        NewJobStartedEvent?.Invoke(sender, e);
    }

    public void Dispose()
    {
        _cancellationTokenSource?.Cancel();
        if (_server != null && _discoveryTask != null && _isServerRunning)
        {
            // Blocks until the gRPC shutdown completes and the discovery task ends after the
            // cancellation above.
            Task.WaitAll(_server.ShutdownAsync(), _discoveryTask);
        }
    }
}
