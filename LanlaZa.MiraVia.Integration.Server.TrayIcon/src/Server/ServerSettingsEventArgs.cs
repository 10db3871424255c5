/*
 * Carries a ServerSettings instance and a setup success flag to event handlers; both are fixed at
 * construction.
 */
namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Server;

using System;

public class ServerSettingsEventArgs : EventArgs
{
    internal ServerSettings Settings { get; }

    internal bool IsSuccessfullySetup { get; }

    internal ServerSettingsEventArgs(ServerSettings settings, bool isSuccessfullySetup)
    {
        Settings = settings;
        IsSuccessfullySetup = isSuccessfullySetup;
    }
}
