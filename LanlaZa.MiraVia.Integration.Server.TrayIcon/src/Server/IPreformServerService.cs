using System.Diagnostics.CodeAnalysis;

using LanlaZa.MiraVia.Integration.Server.Interfaces;

namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Server
{
    /// <summary>
    /// Adds start-up and API setup for the PreForm server on top of printer querying.
    /// </summary>
    public interface IPreformServerService : IQueryPrinters
    {
        /// <summary>
        /// Tries to start the PreForm server on a background thread.
        /// </summary>
        /// <para>
        /// Returns <see langword="false"/> if the server was already running.
        /// </para>
        /// <returns><see langword="true"/> if the server started successfully, otherwise <see langword="false"/>.</returns>
        bool TryStartPreformServer();

        /// <summary>
        /// Tries to setup the API needed by interfacing with PreForm server.
        /// </summary>
        /// <param name="printers">List of printers read from the server.</param>
        /// <param name="sceneSettings">List of layer profile settings for the given source application.</param>
        /// <param name="exception">Exception that would tell the reason for the method failing.</param>
        /// <returns>
        /// <see langword="true"/> if the API was setup successfully, otherwise <see langword="false"/>
        /// and the <paramref name="exception"/> will be populated.
        /// <para>
        /// <see langword="out"/> <paramref name="printers"/> and <paramref name="sceneSettings"/> will be 
        /// <see langword="null"/> if the API failed to get created.
        /// </para>
        /// </returns>
        bool TrySetupPreformApi([NotNullWhen(true)] out List<PelbenoAPI.BL.Device>? printers, [NotNullWhen(true)] out List<SourceApplicationSetting>? sceneSettings, [NotNullWhen(false)] out Exception? exception);
    }
}
