using System.Security;

namespace PelbenoAPI.BL;

/// <summary>
/// Requires the PreForm API (Classic) active, also check App_Dependencies for us, as we provide a setup for this
/// </summary>
public interface IPelbenoLocalAPI: IDisposable
{
    /// <summary>
    /// Sets a custom PreFormAPI port, if you intend to use paralel runs
    /// </summary>
    /// <param name="port"></param>
    void SetAPIPort(ushort port);

    /// <summary>
    /// Returns a list of all printers
    /// </summary>
    /// <returns></returns>
    Task<Devices> GetDevicesAsync();

    /// <summary>
    /// Retrieves the details of a specific 3D printer by its unique identifier.
    /// </summary>
    /// <param name="id">The unique identifier of the 3D printer.</param>
    /// <returns>
    /// A <see cref="Task{Device}"/> that represents the asynchronous operation. The task result contains the device information for the specified printer.
    /// </returns>
    Task<Device> GetDeviceAsync(string id);


    /// <summary>
    /// List all supported materials (Same thing as material codes)
    /// </summary>
    /// <returns></returns>
    Task<PrinterTypes> ListMaterialsAsync();

    /// <summary>
    /// Login to your account, In Preform 3.42 we leared, that even the Anonymous cloud is not anonymous, so we need to log in with one way or the other
    /// </summary>
    /// <param name="username"></param>
    /// <param name="password"></param>
    /// <returns></returns>
    Task<LocalTokenResponse> LoginAsync(SecureString username, SecureString password);

    /// <summary>
    /// To be used if you logged in with the login token
    /// </summary>
    /// <param name="accessToken"></param>
    /// <returns></returns>
    Task<LocalTokenResponse> LoginAsync(SecureString accessToken);

    /// <summary>
    /// To log out if you logged in with username/password
    /// </summary>
    /// <returns></returns>
    Task LogoutAsync();



    /// <summary>
    /// Create a new scene
    /// </summary>
    /// <param name="scene"></param>
    /// <returns></returns>
    Task<SceneResponse> CreateSceneAsync(SceneSettings scene);

    /// <summary>
    /// File header changed, do not use as is, but this is here for future generations
    /// Every call, if successfull, the result will be False and the meta data wiped, prompting you that the loading of the scene is not possible
    /// </summary>
    /// <param name="formFilePath">Absolute path to form file</param>
    Task<SceneResponse> CreateSceneAsync(string formFilePath);

    /// <summary>
    /// Create a model from an STL file and the scene will be created.
    /// </summary>
    /// <param name="stlFilePath">Path of the .stl file.</param>
    /// <param name="repariBehaviour">Specifies how the system should handle repairing the model:
    /// <see cref="ModelRepariBehaviour.REPAIR"/> to repair,
    /// <see cref="ModelRepariBehaviour.ERROR"/> to error,
    /// <see cref="ModelRepariBehaviour.IGNORE"/> to ignore.</param>
    /// <param name="orientation">The orientation of the model upon scene creation.</param>
    /// <returns></returns>
    Task<Model> ImportModelAsync(string stlFilePath, ModelRepariBehaviour repariBehaviour, Vector3 orientation);

    /// <summary>
    /// Generate Support
    /// </summary>
    /// <param name="supportData"></param>
    /// <returns></returns>
    Task<string> GenerateSupportsAsync(ASupportData supportData);

    /// <summary>
    /// Export the current scene
    /// </summary>
    /// <param name="filePath"></param>
    Task ExportAsync(string filePath);

    /// <summary>
    /// If serial or alias, but this needs to be online, even for the cloud project
    /// </summary>
    /// <param name="printer"></param>
    /// <param name="jobName"></param>
    Task<PrintResponse> PrintAsync(string printer, string jobName);

    /// <summary>
    /// Does the auto layout, supported models IDs or "ALL"
    /// </summary>
    /// <param name="modelIds"></param>
    /// <param name="modelSpacing"></param>
    /// <param name="isAllowOverlappingSupports"></param>
    /// <param name="isLockZRotation"></param>
    /// <param name="isOptimizeFor2Models"></param>
    /// <param name="isDentalMode"></param>
    /// <returns></returns>
    Task<SceneResponse> AutoLayout(string[] modelIds, double modelSpacing, bool isAllowOverlappingSupports, bool isLockZRotation, bool isOptimizeFor2Models, bool isDentalMode);

    /// <summary>
    /// Automatically arranges all models with specified settings.
    /// <param name="modelSpacing">The spacing between models.</param>
    /// <param name="isAllowOverlappingSupports">Indicates whether supports of different models can overlap.</param>
    /// <param name="isLockZRotation">Indicates whether z rotation should be locked.</param>
    /// <param name="isOptimizeFor2Models">Indicates wheter the arrangement should be optimized for 2 models.</param>
    /// <param name="isDentalMode">Indicates whether dental mode is enabled.</param>
    /// <returns>A task that represents the asynchronous operation, containing a <see cref="SceneResponse"/> with the arrangement results.</returns>
    Task<SceneResponse> AutoLayoutAllModels(double modelSpacing, bool isAllowOverlappingSupports, bool isLockZRotation, bool isOptimizeFor2Models, bool isDentalMode);


    /// <summary>
    /// Call any setup, orientated, arragne, rearrange models and others, and update the scene, this is the go to more flexible applicaiton to create scenes
    /// </summary>
    /// <param name="newSettings"></param>
    /// <returns></returns>
    Task<SceneResponse> UpdateSceneAsync(SceneSettings newSettings);

    /// <summary>
    /// File header changed, do not use as is, but this is here for future generations.
    /// Every call, if successfull, the result will be False and the meta data wiped, prompting you that the loading of the scene is not possible
    /// </summary>
    /// <param name="fpsFilePath"></param>
    /// <returns></returns>
    Task<SceneResponse> UpdateSceneAsync(string fpsFilePath);


    /// <summary>
    /// Deletes a single Model
    /// </summary>
    /// <param name="modelId"></param>
    Task DeleteModel(string modelId);
}
