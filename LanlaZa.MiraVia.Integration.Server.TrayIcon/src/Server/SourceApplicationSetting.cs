/*
 * Pairs a source application name with the printer types and filtered materials allowed for it.
 */
namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Server
{
    using System.Collections.Generic;
    using PelbenoAPI.BL;

    public class SourceApplicationSetting
    {
        public string? SourceApplication { get; set; }

        public List<PrinterType> printerTypes { get; set; }
    }
}
