/*
 * Builds print settings by passing the arguments straight to the PrintSettings constructor, which
 * does all the checking; a blank path or printer name throws.
 */
using PelbenoAPI.BL;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing.Factories;

namespace LanlaZa.MiraVia.Integration.Server.Printing.Factories
{
  internal class PrintSettingsFactory : IPrintSettingsFactory
  {
    public IPrintSettings CreatePrintSettings(string targetPath, string printerName, IList<IModel> models, Device printer)
    {
      return new PrintSettings(targetPath, printerName, models, printer);
    }
  }
}
