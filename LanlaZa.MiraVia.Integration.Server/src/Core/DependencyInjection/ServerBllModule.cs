/*
 * Registers the server's command and printing types with Autofac so callers receive them through
 * their interfaces, and the factories can build print commands from settings.
 */
using Autofac;
using LanlaZa.MiraVia.Integration.Infrastructure.Commands;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing.Factories;
using LanlaZa.MiraVia.Integration.Server.Commands;
using LanlaZa.MiraVia.Integration.Server.Printing;
using LanlaZa.MiraVia.Integration.Server.Printing.Factories;

namespace LanlaZa.MiraVia.Integration.Server.Core.DependencyInjection
{
  public class ServerBllModule : Autofac.Module
  {
    protected override void Load(ContainerBuilder builder)
    {
      base.Load(builder);

      // Without a lifetime modifier Autofac creates a new instance on each resolve, so each
      // invoker holds its own command.
      builder.RegisterType<CommandInvoker>().As<ICommandInvoker>();

      // Printing
      builder.RegisterType<PreFormPrinterService>().As<IPrinterService>().InstancePerLifetimeScope();
      // PrintCommandFactory builds PrintCommand with new rather than through this registration.
      builder.RegisterType<PrintCommand>().As<IPrintCommand>();
      builder.RegisterType<PrintSettings>().As<IPrintSettings>();

      builder.RegisterType<PrintSettingsFactory>().As<IPrintSettingsFactory>();
      builder.RegisterType<SupportDataFactory>().As<ISupportDataFactory>();
      builder.RegisterType<PrintCommandFactory>().As<IPrintCommandFactory>();
    }
  }
}
