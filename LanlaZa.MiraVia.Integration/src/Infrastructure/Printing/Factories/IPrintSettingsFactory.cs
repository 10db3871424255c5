/*
 * Contract for building print settings from the same four inputs the print command factory takes.
 */
using System.Collections.Generic;
using PelbenoAPI.BL;

namespace LanlaZa.MiraVia.Integration.Infrastructure.Printing.Factories;

public interface IPrintSettingsFactory
{
    IPrintSettings CreatePrintSettings(string targetPath, string printerName, IList<IModel> models, Device printer);
}
