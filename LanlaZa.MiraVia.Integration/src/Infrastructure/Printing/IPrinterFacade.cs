/*
 * Printing operations contract covering three steps: rotate a model, save one as STL under a
 * target path, and asynchronously run a PreFormAction on named models with a printer serial, scene
 * settings, orientation and support data, given a logger, local API and tooltip.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PelbenoAPI.BL;
using LanlaZa.MiraVia.Integration.Server.Core;
using PriraVia.CommonCAD;

namespace LanlaZa.MiraVia.Integration.Infrastructure.Printing;

public interface IPrinterFacade
{
    IModel RotateModel(IModel model);
    void SaveStl(string targetPath, IModel model, string fileName);

    Task RunPreFormAsync(CommonCADLog logger, IPelbenoLocalAPI localApi, INotifyTooltip tooltip, string targetPath, IList<string> modelNames,
        string printerSerial, SceneSettings sceneSettings, Vector3 orientation, ISupportData supportData, PreFormAction preformAction);
}
