/*
 * Starts the PreFormServer executable from the test output folder on a loopback port that is free
 * at that moment. It copies every non-null line the process writes to standard output into a
 * concurrent queue, and tests poll that queue for a line that matches. The constructor picks the
 * port first, then Start launches the process and blocks until a line containing "listening"
 * arrives, so a new instance already has a server taking calls. Dispose kills the process if it is
 * still running.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace LanlaZa.MiraVia.Tests;

/// <summary>
/// Runs stubs/PreFormServer on a free port of this machine and keeps the lines it prints.
/// </summary>
public sealed class PreFormServerStandIn : IDisposable
{
    private readonly Process _process;

    public ushort Port { get; }

    public ConcurrentQueue<string> Lines { get; } = new();

    public PreFormServerStandIn()
    {
        Port = FreePort();
        _process = Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PreFormServer.exe"), Port, Lines);
    }

    public static ushort FreePort()
    {
        // Binding to port 0 lets the operating system choose an unused port, which is read back
        // from the endpoint and released by Stop before it is returned.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// Waits until a printed line satisfies the condition, for at most ten seconds.
    /// </summary>
    public string WaitForLine(Func<string, bool> condition)
    {
        var stopwatch = Stopwatch.StartNew();
        while (stopwatch.Elapsed < TimeSpan.FromSeconds(10))
        {
            // FirstOrDefault scans from the oldest line and removes nothing, so a line that
            // matched once will match again on later calls with the same condition.
            var line = Lines.FirstOrDefault(condition);
            if (line != null)
            {
                return line;
            }

            // Polling every 50 ms gives about 200 checks within the ten seconds.
            Thread.Sleep(50);
        }

        // The message lists every line received so far, so a failing test shows what the server
        // did print.
        throw new TimeoutException("The stand-in printed no such line:\n" + string.Join("\n", Lines));
    }

    public void Dispose()
    {
        if (!_process.HasExited)
        {
            _process.Kill();
        }

        // WaitForExit waits up to 5000 ms, even if the process had already exited before Kill.
        _process.WaitForExit(5000);
        _process.Dispose();
    }

    private Process Start(string exe, ushort port, ConcurrentQueue<string> lines)
    {
        var process = Process.Start(new ProcessStartInfo(exe, $"-p {port}") { UseShellExecute = false, RedirectStandardOutput = true });
        process.OutputDataReceived += (_, e) =>
        {
            // A null Data marks the end of the output stream, so it is not queued.
            if (e.Data != null)
            {
                lines.Enqueue(e.Data);
            }
        };
        // The handler is attached before reading starts, so no early line is missed, including the
        // "listening" line awaited next.
        process.BeginOutputReadLine();
        // Blocks the constructor until the server reports it is listening, or throws
        // TimeoutException after ten seconds.
        WaitForLine(l => l.Contains("listening"));
        return process;
    }
}
