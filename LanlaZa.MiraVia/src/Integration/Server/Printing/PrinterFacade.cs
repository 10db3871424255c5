using PelbenoAPI.BL;
using Google.Protobuf.Collections;
using System.Threading.Tasks;
using LanlaZa.MiraVia.Api.Protocol.V1;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;
using LanlaZa.MiraVia.Integration.Server.Core;
using LanlaZa.MiraVia.Integration.Server.Infrastructure;
using LanlaZa.MiraVia.Integration.Server.Infrastructure.Geometry;
using PriraVia.CommonCAD;
using PelbenoVector3 = PelbenoAPI.BL.Vector3;
using Vector3 = LanlaZa.MiraVia.Integration.Server.Infrastructure.Geometry.Vector3;
using Matrix = LanlaZa.MiraVia.Integration.Server.Infrastructure.Geometry.TransformationMatrix;

namespace LanlaZa.MiraVia.Integration.Server.Printing
{
    /// <summary>
    /// Puts STL models in print orientation, writes them to disk and hands them to PreForm.
    /// </summary>
    class PrinterFacade : IPrinterFacade
    {
        #region IPrinterFacade

        /// <inheritdoc />
        public IModel RotateModel(IModel model)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            // Only StlModel is accepted. Any other IModel throws InvalidCastException.
            var stlModel = (StlModel)model;
            var mountDirection = stlModel.MountDirection;
            // Angle in degrees between the mount direction and +Z, in the range 0 to 180. A mount
            // direction of (0,0,1) gives 0.
            var angle = Math.Acos(Vector3.AngleCos(new Vector3(mountDirection), new Vector3(0, 0, 1))) * 180 / Math.PI;

            Matrix matrixTransformation;
            // The match ignores case. A null IndicationType throws.
            switch (model.IndicationType.ToUpper())
            {
                case "ARCHMODEL":
                    // Arch models are turned so that their mount direction points to -Z.
                    matrixTransformation = Matrix.BuildRotationToReorientDirection(new Vector3(mountDirection), new Vector3(0, 0, -1));
                    break;

                case "SPLINT":
                    {
                        double angleToRotate;

                        // Example: an angle of 30 gives 45 degrees. An angle of 120 gives 135 -
                        // 120 + 15 = 30 degrees.
                        if (angle <= 90)
                            angleToRotate = (angle + 15) * Math.PI / 180; // add 15 degree to prevent the problem if we set rotate the model exactly to 135 degree but the flow will rotate to different direction and the model will set on the build platform incorrectly 
                        else
                            angleToRotate = (135 - angle + 15) * Math.PI / 180; // add 15 degree to prevent the problem if we set rotate the model exactly to 135 degree but the flow will rotate to different direction and the model will set on the build platform incorrectly 

                        double y = 0;
                        double z = 1;
                        // +Z turned about the X axis by angleToRotate: for 45 degrees the target
                        // is about (0, -0.707, 0.707).
                        var rotatedY = y * Math.Cos(angleToRotate) - z * Math.Sin(angleToRotate);
                        z = y * Math.Sin(angleToRotate) + z * Math.Cos(angleToRotate);
                        y = rotatedY;

                        matrixTransformation = Matrix.BuildRotationToReorientDirection(new Vector3(mountDirection), new Vector3(0, y, z));
                        break;
                    }

                default:
                    matrixTransformation = Matrix.BuildRotationToReorientDirection(new Vector3(mountDirection), new Vector3(0, 0, 1));
                    break;
            }

            // The new model keeps the mount direction from before the rotation, not the rotated
            // one.
            return new StlModel(matrixTransformation.Transform(stlModel.InfrastructureDependentModel), mountDirection, this);
        }

        /// <inheritdoc />
        public void SaveStl(string targetPath, IModel model, string fileName)
        {
            if (string.IsNullOrWhiteSpace(targetPath))
                throw new ArgumentNullException(nameof(targetPath));

            if (model == null)
                throw new ArgumentNullException(nameof(model));

            if (string.IsNullOrWhiteSpace(fileName))
                throw new ArgumentNullException(nameof(fileName));

            var stlModel = (StlModel)model;
            // The file is written to targetPath joined with fileName.
            Utils.SaveStl(stlModel.InfrastructureDependentModel, Path.Combine(targetPath, fileName), null);
        }

        /// <inheritdoc />
        public async Task RunPreFormAsync(CommonCADLog logger, IPelbenoLocalAPI localApi, INotifyTooltip tooltip, string targetPath, IList<string> modelNames, string printerSerial, SceneSettings sceneSettings, PelbenoVector3 orientation, ISupportData supportData, PreFormAction preformAction)
        {
            ArgumentException.ThrowIfNullOrWhiteSpace(targetPath);
            // Each name is joined to targetPath before it is sent.
            if (modelNames.Any(string.IsNullOrWhiteSpace))
                throw new ArgumentException("A model name is null or whitespace", nameof(modelNames));

            logger.WriteLog("Sent to Preform");

            // A false result is only logged, since PreForm's steps have told the user already; an
            // exception is logged and rethrown, so the caller sees the failed send.
            try
            {
                if (!await Preform.RunPreFormAsync(localApi, tooltip, modelNames.Select(m => Path.Combine(targetPath, m)).ToList(), printerSerial, sceneSettings, orientation, supportData, preformAction, logger))
                {
                    logger.WriteLog("Some problem occured when Sending file to Preform");
                }
            }
            catch (Exception e)
            {
                logger.WriteLog(e.ToString());
                throw;
            }
        }

        #endregion
    }
}
