/*
 * Autofac module for the tray icon; Load keeps the base registrations and then adds everything
 * that ServerModule registers.
 */
using Autofac;

using LanlaZa.MiraVia.Integration.Server.Core.DependencyInjection;

namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Core.DependencyInjection
{
    class TrayIconModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // Inherited modules.
            builder.RegisterModule<ServerModule>();
        }
    }
}
