/*
 * Print job settings: target path, printer name and model list are read-only, while the device,
 * scene settings, orientation and support data can be reassigned.
 */
using System.Collections.Generic;
using PelbenoAPI.BL;

namespace LanlaZa.MiraVia.Integration.Infrastructure.Printing;

public interface IPrintSettings
{
    string TargetPath { get; }
    string PrinterName { get; }
    IList<IModel> Models { get; }

    Device Printer { get; set; }
    SceneSettings SceneSettings { get; set; }
    SceneSettings DefaultSceneSettings { get; set; }
    Vector3 Orientation { get; set; }
    ISupportData SupportData { get; set; }
}
