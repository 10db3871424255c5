/*
 * Holds what one print job needs; the path, printer name, model list and device are fixed at
 * construction, while scene settings, orientation and support data are set afterwards and stay
 * null until then.
 */
using PelbenoAPI.BL;
using System;
using System.Collections.Generic;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;

namespace LanlaZa.MiraVia.Integration.Server.Printing
{
  internal class PrintSettings : IPrintSettings
  {
    public string TargetPath { get; }

    public string RotatedModelName { get; }

    public string PrinterName { get; }

    public IList<IModel> Models { get; }

    public Device? Printer { get; set;}

    public SceneSettings? SceneSettings { get; set;}
    public SceneSettings? DefaultSceneSettings { get; set;}

    public Vector3? Orientation { get; set; }

    public ISupportData SupportData { get; set; }

    /// <summary>
    /// A blank path or printer name throws ArgumentException, and null models or a null printer
    /// throws ArgumentNullException; an empty model list is accepted.
    /// </summary>
    public PrintSettings(string targetPath, string printerName, IList<IModel> models, Device printer)
    {
      ArgumentException.ThrowIfNullOrWhiteSpace(targetPath, nameof(targetPath));
      ArgumentException.ThrowIfNullOrWhiteSpace(printerName, nameof(printerName));

      TargetPath = targetPath;
      PrinterName = printerName;
      Models = models ?? throw new ArgumentNullException(nameof(models));
      Printer = printer ?? throw new ArgumentNullException(nameof(printer));
    }

  }
}
