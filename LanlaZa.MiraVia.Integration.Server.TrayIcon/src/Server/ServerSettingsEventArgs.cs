namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Server;

using System;

public class ServerSettingsEventArgs : EventArgs
{
    internal ServerSettings Settings { get; }

    internal bool IsSuccessfulySetup { get; }

    internal ServerSettingsEventArgs(ServerSettings settings, bool isSuccessfulySetup)
    {
        Settings = settings;
        IsSuccessfulySetup = isSuccessfulySetup;
    }
}
