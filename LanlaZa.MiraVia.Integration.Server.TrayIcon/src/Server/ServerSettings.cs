/*
 * Immutable port and listen flag for ServerActivatorService; the parameterless form gives port 0
 * and false.
 */
namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Server;

public class ServerSettings
{
    public int Port { get; }

    public bool IsListenOnPort { get; }

    public ServerSettings() : this(0, false)
    {

    }

    public ServerSettings(int port, bool isListenOnPort)
    {
        Port = port;
        IsListenOnPort = isListenOnPort;
    }
}
