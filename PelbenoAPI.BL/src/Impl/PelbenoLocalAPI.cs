/*
 * Every public call builds a path under the local server's port and goes through one of the two
 * SendAsync methods: the string one sends the request, reads the body and turns a failed status
 * into an exception, and the generic one parses that body into the reply type with the same
 * serializer settings. The port is read afresh for each call, so SetAPIPort redirects every call
 * made after it. The two auto-layout calls share one private body builder and differ only in their
 * models value.
 */
using System.Net;
using System.Net.Http;
using System.Security;
using System.Text;
using Newtonsoft.Json;

namespace PelbenoAPI.BL.Impl;

/// <summary>
/// HTTP client of the PreForm server's local API on this machine. Bodies are JSON in the model
/// classes' own names; a reply that is not a success is thrown as an HttpRequestException that
/// carries the ErrorResponse text, and a refused connection surfaces as the HttpClient's own
/// HttpRequestException.
/// </summary>
public class PelbenoLocalAPI : IPelbenoLocalAPI
{
    /// <summary>
    /// Ignoring nulls drops null members from every request body, including the anonymous ones, and
    /// skips them when typed replies are read.
    /// </summary>
    private static readonly JsonSerializerSettings SerializerSettings = new() { NullValueHandling = NullValueHandling.Ignore };

    /// <summary>
    /// One client serves every call made through this instance and is released by Dispose.
    /// </summary>
    private readonly HttpClient _httpClient = new();
    /// <summary>
    /// Read each time SendAsync builds a URI, so a new port applies from the next call on; requests
    /// already sent keep the old one.
    /// </summary>
    private ushort _port;

    public PelbenoLocalAPI(ushort port)
    {
        _port = port;
    }

    public void SetAPIPort(ushort port) => _port = port;

    public Task<Devices> GetDevicesAsync() => SendAsync<Devices>(HttpMethod.Get, "devices/");

    /// <summary>
    /// Escaping keeps the id in a single path segment: an id containing "/" is sent as %2F instead
    /// of adding a segment.
    /// </summary>
    public Task<Device> GetDeviceAsync(string id) => SendAsync<Device>(HttpMethod.Get, $"devices/{Uri.EscapeDataString(id)}/");

    public Task<PrinterTypes> ListMaterialsAsync() => SendAsync<PrinterTypes>(HttpMethod.Get, "list-materials/");

    /// <summary>
    /// Plain turns each SecureString into ordinary text only while this anonymous body is built;
    /// the body is sent as {"username":…,"password":…}.
    /// </summary>
    public Task<LocalTokenResponse> LoginAsync(SecureString username, SecureString password) =>
        SendAsync<LocalTokenResponse>(HttpMethod.Post, "login/", new { username = Plain(username), password = Plain(password) });

    /// <summary>
    /// The token login posts to the same path as the password login but sends a single access_token
    /// member.
    /// </summary>
    public Task<LocalTokenResponse> LoginAsync(SecureString accessToken) =>
        SendAsync<LocalTokenResponse>(HttpMethod.Post, "login/", new { access_token = Plain(accessToken) });

    public Task LogoutAsync() => SendAsync(HttpMethod.Post, "logout/");

    public Task<SceneResponse> CreateSceneAsync(SceneSettings scene) => SendAsync<SceneResponse>(HttpMethod.Post, "scene/", scene);

    public Task<SceneResponse> CreateSceneAsync(string formFilePath) =>
        SendAsync<SceneResponse>(HttpMethod.Post, "load-form/", new { file = formFilePath });

    /// <summary>
    /// The repair mode goes as its enum name, for example IGNORE. A null orientation is left out of
    /// the body by the serializer settings rather than being sent as null.
    /// </summary>
    public Task<Model> ImportModelAsync(string stlFilePath, ModelRepariBehaviour repariBehaviour, Vector3 orientation) =>
        SendAsync<Model>(HttpMethod.Post, "scene/import-model/", new { file = stlFilePath, repair_behavior = repariBehaviour.ToString(), orientation });

    /// <summary>
    /// Unlike most calls this returns the raw reply text and does not parse it.
    /// </summary>
    public Task<string> GenerateSupportsAsync(ASupportData supportData) => SendAsync(HttpMethod.Post, "scene/auto-support/", supportData);

    public Task ExportAsync(string filePath) => SendAsync(HttpMethod.Post, "scene/save-form/", new { file = filePath });

    public Task<PrintResponse> PrintAsync(string printer, string jobName) =>
        SendAsync<PrintResponse>(HttpMethod.Post, "scene/print/", new { printer, job_name = jobName });

    /// <summary>
    /// Both layout calls reach AutoLayoutAsync: this one sends the ids as a JSON array, the next
    /// one sends the text "ALL" in the same models member.
    /// </summary>
    public Task<SceneResponse> AutoLayout(string[] modelIds, double modelSpacing, bool isAllowOverlappingSupports, bool isLockZRotation, bool isOptimizeFor2Models, bool isDentalMode) =>
        AutoLayoutAsync(modelIds, modelSpacing, isAllowOverlappingSupports, isLockZRotation, isOptimizeFor2Models, isDentalMode);

    public Task<SceneResponse> AutoLayoutAllModels(double modelSpacing, bool isAllowOverlappingSupports, bool isLockZRotation, bool isOptimizeFor2Models, bool isDentalMode) =>
        AutoLayoutAsync("ALL", modelSpacing, isAllowOverlappingSupports, isLockZRotation, isOptimizeFor2Models, isDentalMode);

    public Task<SceneResponse> UpdateSceneAsync(SceneSettings newSettings) => SendAsync<SceneResponse>(new HttpMethod("PUT"), "scene/", newSettings);

    public Task<SceneResponse> UpdateSceneAsync(string fpsFilePath) =>
        SendAsync<SceneResponse>(new HttpMethod("PUT"), "scene/", new { fps_file = fpsFilePath });

    /// <summary>
    /// Nothing is read from the reply; a failed status still throws from SendAsync.
    /// </summary>
    public Task DeleteModel(string modelId) => SendAsync(HttpMethod.Delete, $"scene/models/{Uri.EscapeDataString(modelId)}/");

    public void Dispose() => _httpClient.Dispose();

    private Task<SceneResponse> AutoLayoutAsync(object models, double modelSpacing, bool isAllowOverlappingSupports, bool isLockZRotation, bool isOptimizeFor2Models, bool isDentalMode) =>
        SendAsync<SceneResponse>(HttpMethod.Post, "scene/auto-layout/", new
        {
            models,
            model_spacing_mm = modelSpacing,
            allow_overlapping_supports = isAllowOverlappingSupports,
            lock_rotation = isLockZRotation,
            optimize_for_two_models = isOptimizeFor2Models,
            dental_mode = isDentalMode,
        });

    /// <summary>
    /// The null-forgiving operator only quiets the compiler: a body that parses as JSON null comes
    /// back as null.
    /// </summary>
    private async Task<T> SendAsync<T>(HttpMethod method, string path, object? body = null) =>
        JsonConvert.DeserializeObject<T>(await SendAsync(method, path, body).ConfigureAwait(false), SerializerSettings)!;

    /// <summary>
    /// Sends one call and returns the reply body.
    /// </summary>
    private async Task<string> SendAsync(HttpMethod method, string path, object? body = null)
    {
        using var request = new HttpRequestMessage(method, new Uri($"http://localhost:{_port}/{path}"));
        // GET and DELETE calls pass no body and therefore send no content.
        if (body != null)
        {
            request.Content = new StringContent(JsonConvert.SerializeObject(body, SerializerSettings), Encoding.UTF8, "application/json");
        }

        // A refused connection throws here, from HttpClient, before any status is checked, so it
        // never carries the server's error text.
        using var response = await _httpClient.SendAsync(request).ConfigureAwait(false);
        // The body is read before the status is checked so that a failed reply can still report
        // what the server said.
        var text = response.Content == null ? "" : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
        {
            // A 401 to a login, for example, gives "POST login/ failed (401): " followed by the
            // text that ErrorText extracts.
            throw new HttpRequestException($"{method} {path} failed ({(int)response.StatusCode}): {ErrorText(text)}");
        }

        return text;
    }

    /// <summary>
    /// Uses the Error member of an ErrorResponse-shaped body, and falls back to the raw body when
    /// it is not JSON, parses to null or has no Error.
    /// </summary>
    private static string ErrorText(string body)
    {
        try
        {
            return JsonConvert.DeserializeObject<ErrorResponse>(body)?.Error?.ToString() ?? body;
        }
        catch (JsonException)
        {
            return body;
        }
    }

    /// <summary>
    /// NetworkCredential with an empty user name is used only to read the SecureString back as
    /// plain text through its Password property.
    /// </summary>
    private static string Plain(SecureString value) => new NetworkCredential("", value).Password;
}
