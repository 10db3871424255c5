/*
 * Autofac module for the server that pulls in ServerBllModule's registrations and maps
 * IPrinterFacade to PrinterFacade.
 */
using Autofac;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;
using LanlaZa.MiraVia.Integration.Server.Printing;

namespace LanlaZa.MiraVia.Integration.Server.Core.DependencyInjection;

public class ServerModule : Autofac.Module
{
    protected override void Load(ContainerBuilder builder)
    {
        base.Load(builder);

        builder.RegisterModule<ServerBllModule>();
        // Autofac gives one PrinterFacade per lifetime scope, shared by every resolution inside
        // that scope.
        builder.RegisterType<PrinterFacade>().As<IPrinterFacade>().InstancePerLifetimeScope();
    }
}
