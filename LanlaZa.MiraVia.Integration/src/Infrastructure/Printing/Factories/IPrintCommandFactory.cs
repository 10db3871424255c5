/*
 * Contract for building a print command from a target path, printer name, models and device.
 */
using System.Collections.Generic;
using PelbenoAPI.BL;

namespace LanlaZa.MiraVia.Integration.Infrastructure.Printing.Factories;

public interface IPrintCommandFactory
{
    IPrintCommand CreatePrintCommand(string targetPath, string printerName, IList<IModel> models, Device printer);
}
