using System.Text.Json;
using System.Windows.Forms;
using LanlaZa.MiraVia.Integration.Server.Core;
using LanlaZa.MiraVia.Integration.Server.Infrastructure;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Core;
using LanlaZa.MiraVia.Integration.Infrastructure;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Factories;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Properties;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Server;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.Common;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.PrinterConfigurations;
using PriraVia.CommonCAD;

namespace LanlaZa.MiraVia.Integration.Server.TrayIcon;

/// <summary>
/// Contains a tray icon application context and event handling.
/// </summary>
internal class MiraViaClientApplicationContext : ApplicationContext
{
    /// <summary>
    /// The logger object instans from the PreForm service module.
    /// </summary>
    private readonly CommonCADLog _logger;

    /// <summary>
    /// The tooltip logic module for showing tootltips.
    /// </summary>
    private readonly TooltipFactory _tooltipFactory;

    /// <summary>
    /// Holds the logic for stating of stoping the CAM.Air.Integration server.
    /// </summary>
    private readonly ServerActivatorService _serverActivator;

    /// <summary>
    /// Factory for creating an instance of the printer configurations window.
    /// </summary>
    private readonly IPrinterConfigurationsWindowFactory _configurationsWindowFactory;

    /// <summary>
    /// The system tray object.
    /// </summary>
    private readonly NotifyIcon _trayIcon;

    /// <summary>
    /// Shows notifications from the tray icon.
    /// </summary>
    private readonly INotifyTooltip _tooltip;

    /// <summary>
    /// The currently open printer configurations window.
    /// If there is no open window then this value is <see langword="null"/>.
    /// </summary>
    private IViewModel? _activeWindow;

    /// <summary>
    /// A lock object so that different atempts to create a configurations window cannot be done at the same time.
    /// </summary>
    private readonly object _windowCreateLock = new();

    /// <summary>
    /// The system tray object.
    /// </summary>
    public NotifyIcon TrayIcon
    {
        get => _trayIcon;
    }

    /// <summary>
    /// Create an instance of the context.
    /// </summary>
    /// <param name="logger">The logger object instans from the PreForm service module.</param>
    /// <param name="tooltipFactory">The tooltip logic module for showing tootltips.</param>
    /// <param name="serverActivator">Holds the logic for stating of stoping the CAM.Air.Integration server.</param>
    /// <param name="configurationsWindowFactory">Factory for creating an instance of the printer configurations window.</param>
    /// <exception cref="ArgumentNullException">Thrown if any of the input values is null.</exception>
    public MiraViaClientApplicationContext(CommonCADLog logger, TooltipFactory tooltipFactory, ServerActivatorService serverActivator, IPrinterConfigurationsWindowFactory configurationsWindowFactory)
        : base()
    {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        _tooltipFactory = tooltipFactory ?? throw new ArgumentNullException(nameof(tooltipFactory));
        _serverActivator = serverActivator ?? throw new ArgumentNullException(nameof(serverActivator));
        _configurationsWindowFactory = configurationsWindowFactory ?? throw new ArgumentNullException(nameof(configurationsWindowFactory));

        // The icon is made visible at once, so it appears in the tray as soon as the context
        // exists, before Application.Run starts.
        _trayIcon = new NotifyIcon()
        {
            Icon = Resources.PIC_Preform,
            ContextMenuStrip = new ContextMenuStrip()
            {
                Items = { new ToolStripMenuItem("Open control panel", null, OpenControlPanel), new ToolStripMenuItem("Exit", null, Exit) },
            },
            Visible = true,
        };

        _tooltip = _tooltipFactory.CreateTooltip(_trayIcon);

        _trayIcon.DoubleClick += OpenControlPanel;

        _serverActivator.NewJobStartedEvent += ServerActivator_NewJobStartedEvent;

        _activeWindow = null;
    }

    /// <summary>
    /// Open or focus the printer configurations window.
    /// </summary>
    private void OpenControlPanel(object? sender, EventArgs e)
    {
        // The lock only guards the check; the window itself is created later on a separate thread,
        // which checks again.
        lock (_windowCreateLock)
        {
            if (_activeWindow is not null && _activeWindow.IsOpen)
            {
                _logger.WriteLog("There is already an active configurations window.");
                return;
            }

            // A window that exists but is no longer open is dropped here, so the thread below is
            // allowed to create a new one.
            _activeWindow = null;
        }

        // The window runs on its own thread with a modal dialog, so the tray message loop keeps
        // handling clicks and job notifications while it is open.
        Thread thread = new(() =>
        {
            IPrinterConfigurationsViewModel? configurationsWindow = null;
            try
            {
                lock (_windowCreateLock)
                {
                    if (_activeWindow is not null)
                    {
                        _logger.WriteLog("There is already an active configurations window (from thread).");
                        return;
                    }

                    configurationsWindow = _configurationsWindowFactory.CreateNewWindow();

                    // Second check after creation; if another window has been registered by then,
                    // the new one is closed and discarded.
                    if (_activeWindow is not null)
                    {
                        configurationsWindow.Close();
                        return;
                    }

                    _activeWindow = configurationsWindow;

                    // A window that failed to load PreForm data is still kept and shown, and the
                    // user is only warned by a tooltip.
                    if (!configurationsWindow.IsSuccessfullySetup)
                    {
                        _logger.WriteLog("Could not setup the configuration window because an error ocured while getting information from the PreForm server!");
                        _tooltip.Show("Could not setup Configuration window", "An error ocured while getting information from the PreForm server!", TooltipIcon.Error);
                    }

                    _logger.WriteLog("Configuration window created.");
                }
            }
            catch (Exception ex)
            {
                _logger.WriteLog($"Error while setting up the configuration window:\n{ex}");
                _tooltip.Show("Could not create Configuration window", "An error ocured while trying to create the controll panel!", TooltipIcon.Error);
                return;
            }

            // If creation threw, the method has already returned, so configurationsWindow is not
            // null here.
            try
            {
                // Listen to changes in server settings
                configurationsWindow.PICSettingsUpdated += OnServerSettingsUpdated;

                _logger.WriteLog("Showing configuration window.");
                // ShowDialog blocks this thread until the window closes; _activeWindow keeps
                // pointing at the closed window, and IsOpen is what lets a later click open a new
                // one.
                configurationsWindow.ShowDialog();

            }
            catch (Exception ex)
            {
                _logger.WriteLog($"Error while opening the configuration window:\n{ex}");
                _tooltip.Show("Could not open Configuration window", "An error ocured while trying to open the controll panel!", TooltipIcon.Error);
            }
        });

        // WPF windows need a single-threaded apartment; without it, creating the window throws.
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
    }

    /// <summary>
    /// Event function for when a new 3Shape job starts.
    /// </summary>
    private void ServerActivator_NewJobStartedEvent(object? sender, NewJobStartedEventArgs e)
    {
        string JobName;
        try
        {
            // Only the file name is shown, for example "C:\jobs\crown.stl" becomes "crown.stl"; if
            // the path cannot be parsed, the raw name is used.
            JobName = Path.GetFileName(e.JobName);
        }
        catch (Exception)
        {
            JobName = e.JobName;
        }

        _logger.WriteLog($"A new job started with name: \"{JobName}\"");

        _tooltip.Show("New job started", $"A new job started with name: {JobName}.", TooltipIcon.Info);
    }

    /// <summary>
    /// Restart the server if it is currently open.
    /// </summary>
    private void OnServerSettingsUpdated(object? sender, ServerSettingsEventArgs e)
    {
        // A running server is restarted only when the port changes and listening stays on; other
        // setting changes leave it running.
        if (e.Settings.IsListenOnPort && _serverActivator.ServerRunning && _serverActivator.PortNumber != e.Settings.Port)
        {
            _serverActivator.StopServer();
            _serverActivator.StartServer(e.Settings, _tooltip);
            _logger.WriteLog("Settings updated and server restarted successfully.");
            _tooltip.Show("Server restarted", "Settings updated and server restarted successfully.", TooltipIcon.Info);
        }
        else if (!e.Settings.IsListenOnPort)
        {
            _serverActivator.StopServer();
            _logger.WriteLog("Settings updated and server stopped successfully.");
            _tooltip.Show("Server stopped", "Settings updated and server stopped successfully.", TooltipIcon.Info);
        }
        else if (!_serverActivator.ServerRunning)
        {
            _serverActivator.StartServer(e.Settings, _tooltip);
            _logger.WriteLog("Settings updated and server restarted successfully.");
            _tooltip.Show("Server restarted", "Settings updated and server restarted successfully.", TooltipIcon.Info);
        }

        // This check runs regardless of which server branch was taken.
        if (!e.IsSuccessfullySetup)
        {
            _logger.WriteLog("An error ocured while getting information from the PreForm server!");
            _tooltip.Show("Could not setup Configuration window", "An error ocured while getting information from the PreForm server!", TooltipIcon.Error);
        }
    }

    /// <summary>
    /// Close the tray icon when the user clicks exit.
    /// </summary>
    private void Exit(object? sender, EventArgs e)
    {
        // Hiding the icon first keeps it from lingering in the tray after the process exits.
        _trayIcon.Visible = false;
        _activeWindow?.Close();
        _activeWindow = null;

        Application.Exit();
    }
}
