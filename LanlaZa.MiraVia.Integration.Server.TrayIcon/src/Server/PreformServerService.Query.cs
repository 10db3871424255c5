namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Server;

using System.Diagnostics;
using System.Net.Sockets;
using PelbenoAPI.BL;

public partial class PreformServerService
{
    /// <summary>
    /// Asks the PreForm server for its devices, then for the printer types with their materials,
    /// waiting at most PREFORM_SETUP_WAIT_MS for both. A wait that runs out gives a
    /// TimeoutException; a failed call gives the AggregateException around its error.
    /// </summary>
    private bool QueryPreformApi(out List<Device>? printers, out List<PrinterType>? printerTypes, out Exception? exception)
    {
        printers = null;
        printerTypes = null;
        exception = null;

        var query = Task.Run(async () => (await _localApi.GetDevicesAsync(), await _localApi.ListMaterialsAsync()));
        try
        {
            if (!query.Wait(PREFORM_SETUP_WAIT_MS))
            {
                exception = new TimeoutException($"The PreForm server did not answer within {PREFORM_SETUP_WAIT_MS} ms.");
                return false;
            }
        }
        catch (AggregateException ex)
        {
            exception = ex;
            return false;
        }

        var (devices, types) = query.Result;
        printers = devices?.DeviceList;
        printerTypes = types?.PrinterTypesList;
        return printers != null;
    }

    /// <summary>
    /// Waits, at most PREFORM_SETUP_WAIT_MS, until a server just started accepts connections on its
    /// port, so that the query asked right after the start is not refused while it starts up.
    /// </summary>
    private static void WaitUntilListening(Process server, ushort port)
    {
        var stopwatch = Stopwatch.StartNew();
        while (stopwatch.ElapsedMilliseconds < PREFORM_SETUP_WAIT_MS && !server.HasExited)
        {
            try
            {
                using var client = new TcpClient("localhost", port);
                return;
            }
            catch (SocketException)
            {
                Thread.Sleep(100);
            }
        }
    }
}
