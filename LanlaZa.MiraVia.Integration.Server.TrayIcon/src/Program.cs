/*
 * Makes sure only one instance runs, then sets up and runs the tray application until the user
 * exits. It builds the Autofac container, logs in to the local Pelbeno API with a token from the
 * registry if one exists, and loads the XML settings. It then wires the shared services into the
 * tray context and the print command factory. It starts the server on the port stored in the
 * registry and runs the message loop. The mutex is kept reachable until the loop returns.
 */
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;
using System.Security;
using System.Text.Json;
using System.Windows.Forms;
using Autofac;
using Autofac.Core;
using PelbenoAPI.BL;
using PelbenoAPI.BL.Impl;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Core;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Core.DependencyInjection;
using LanlaZa.MiraVia.Integration.Infrastructure;
using LanlaZa.MiraVia.Integration.Infrastructure.Core;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing.Factories;
using LanlaZa.MiraVia.Integration.Server.Core;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Factories;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Server;

namespace LanlaZa.MiraVia.Integration.Server.TrayIcon;

/// <summary>
/// Main function module for windows application forms.
/// </summary>
internal static class Program
{
    const string INSTANCE_NAME = "LanlaZa.MiraVia.Integration.Client.TrayIcon";

    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main()
    {
        // The early return happens only when another instance already holds the mutex.
        Mutex mutex = new(true, INSTANCE_NAME, out bool createdNew);

        // A false value means another process already owns the named mutex, so this instance ends
        // before creating any tray icon or server.
        if (!createdNew)
        {
            return;
        }

        PriraVia.CommonCAD.CommonCADLog logger = new("MiraViaIntegration.log");

        IContainer container = LoadContainer(logger);

        using ILifetimeScope scopedContainer = container.BeginLifetimeScope();

        // Resolve the printer service once so that it is created.
        _ = scopedContainer.Resolve<IPrinterService>();

        // Setup the PelbenoAPI
        PelbenoLocalAPI pelbenoAPI = new(RegistryUtils.ServerPort);

        // Try to get the token and login
        if (RegistryUtils.TryGetLocalAccessToken(out SecureString? localToken))
        {
            // The login is waited on synchronously, and any failure is swallowed, so the app still
            // starts without a session.
            try
            {
                pelbenoAPI.LoginAsync(localToken).Wait();
            }
            catch (Exception)
            {
            }
        }

        // This is a placeholder device for the server activator.
        Device pelbenoPrinter = new()
        {
            ProductName = Constants.DEFAULT_PRINTER_NAME
        };

        // Load settings.
        Preferences.XmlSettings.Load();

        // This single instance is shared by the server activator, the configuration windows and
        // the print commands.
        PreformServerService preformServer = new(logger, pelbenoAPI);

        ConfigurationEditorWindowFactory configEditorFactory = new(logger);

        using ServerActivatorService serverActivator = new(pelbenoPrinter, logger, preformServer);
        PrinterConfigurationsWindowFactory configurationsWindowFactory = new(logger, pelbenoAPI, preformServer, configEditorFactory);

        // Setup windows app.
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);

        TooltipFactory tooltipFactory = new();

        MiraViaClientApplicationContext context = new(logger, tooltipFactory, serverActivator, configurationsWindowFactory);
        // A second tooltip on the same tray icon, used by the server and the print commands rather
        // than by the context.
        INotifyTooltip notifyTooltip = tooltipFactory.CreateTooltip(context.TrayIcon);

        // Constructor parameters of type IContainer receive the root container instead of the
        // scoped one.
        IPrintCommandFactory printFactory = scopedContainer.Resolve<IPrintCommandFactory>(
            new TypedParameter(typeof(IPelbenoLocalAPI), pelbenoAPI),
            new TypedParameter(typeof(INotifyTooltip), notifyTooltip),
            new ResolvedParameter(
                 (param, ctx) => param.ParameterType == typeof(IContainer),
                 (param, ctx) => container
             )
        );

        ISupportDataFactory supportDataFactory = scopedContainer.Resolve<ISupportDataFactory>();

        // This must be assigned before StartServer below, so that jobs arriving once the server
        // runs find a factory.
        serverActivator.PrintCommandFactory = new TrayIcon.Printing.DebugPrintCommandFactory(logger, notifyTooltip, printFactory, preformServer, configurationsWindowFactory, supportDataFactory);

        ushort port = RegistryUtils.PICPort;

        serverActivator.StartServer(new ServerSettings(port, false), notifyTooltip);

        // Run the tray application.
        Application.Run(context);

        // Keeps the mutex reachable until Application.Run returns, so garbage collection cannot
        // free it and let a second instance start.
        GC.KeepAlive(mutex);
    }

    /// <summary>
    /// The logger is registered as an instance, so every resolved component shares the one log
    /// file.
    /// </summary>
    private static IContainer LoadContainer(PriraVia.CommonCAD.CommonCADLog logger)
    {
        ContainerBuilder builder = new();
        builder.RegisterModule<TrayIconModule>();
        builder.RegisterInstance(logger);
        return builder.Build();
    }
}
