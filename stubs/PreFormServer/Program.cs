// Stand-in for the PreForm server, the host program that slices models and sends jobs to printers,
// which can't be had here. It is not rebuilt: it serves the local HTTP API that PelbenoLocalAPI
// calls, on localhost at the port given by "-p PORT", until it is stopped. Devices, printer types
// and the login come from preformserver.json beside it; one scene is kept in memory and worked out
// from the STL files it is sent. It prints one line per request.
using System.Globalization;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PreFormServer;

internal static class Program
{
    private static void Main(string[] args)
    {
        var portIndex = Array.IndexOf(args, "-p");
        if (portIndex < 0 || portIndex + 1 >= args.Length || !ushort.TryParse(args[portIndex + 1], out var port))
        {
            Console.Error.WriteLine("usage: PreFormServer.exe -p PORT");
            Environment.Exit(2);
            return;
        }

        var dataPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "preformserver.json");
        var server = new Server(JObject.Parse(File.ReadAllText(dataPath)));
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://localhost:{port}/");
        listener.Start();
        Console.WriteLine($"PreFormServer stand-in listening on port {port}");
        while (true)
        {
            server.Handle(listener.GetContext());
        }
    }
}

/// <summary>
/// The API's calls. A failed call answers with a non-success status and an ErrorResponse body.
/// </summary>
internal class Server(JObject data)
{
    private readonly HashSet<string> _tokens = [];
    private readonly List<SceneModel> _models = [];
    private JObject? _sceneSettings;

    public void Handle(HttpListenerContext context)
    {
        var request = context.Request;
        var body = request.HasEntityBody ? new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd() : "";
        var path = request.Url.AbsolutePath.Trim('/');
        Console.WriteLine($"{request.HttpMethod} /{path}/ {body}");
        int status = 200;
        JToken answer;
        try
        {
            answer = Route(request.HttpMethod, path.Split('/'), body.Length > 0 ? JObject.Parse(body) : []);
        }
        catch (ApiException ex)
        {
            status = ex.Status;
            answer = new JObject { ["error"] = new JObject { ["code"] = ex.Status.ToString(CultureInfo.InvariantCulture), ["message"] = ex.Message } };
        }
        catch (Exception ex) when (ex is JsonException or IOException or UnauthorizedAccessException or InvalidDataException)
        {
            status = 400;
            answer = new JObject { ["error"] = new JObject { ["code"] = "400", ["message"] = ex.Message } };
        }

        var bytes = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    private JToken Route(string method, string[] path, JObject body) => (method, string.Join("/", path)) switch
    {
        ("GET", "devices") => new JObject { ["count"] = Devices.Count, ["devices"] = Devices },
        ("GET", _) when path.Length == 2 && path[0] == "devices" =>
            Devices.FirstOrDefault(d => (string?)d["id"] == path[1]) ?? throw new ApiException(404, $"No device {path[1]}"),
        ("GET", "list-materials") => new JObject { ["printer_types"] = data["printer_types"] },
        ("POST", "login") => Login(body),
        ("POST", "logout") => new JObject(),
        ("POST", "scene") => CreateScene(body),
        ("PUT", "scene") => UpdateScene(body),
        ("POST", "load-form") => LoadForm(Required(body, "file")),
        ("POST", "scene/import-model") => ImportModel(body),
        ("POST", "scene/auto-support") => AutoSupport(body),
        ("POST", "scene/auto-layout") => AutoLayout(body),
        ("POST", "scene/save-form") => SaveForm(Required(body, "file")),
        ("POST", "scene/print") => Print(Required(body, "printer"), Required(body, "job_name")),
        ("DELETE", _) when path.Length == 3 && path[0] == "scene" && path[1] == "models" => DeleteModel(path[2]),
        _ => throw new ApiException(404, $"No call {method} /{string.Join("/", path)}/"),
    };

    private JArray Devices => (JArray)data["devices"]!;

    private JObject Login(JObject body)
    {
        var user = data["user"]!;
        var token = (string?)body["access_token"];
        var byPassword = body["username"] != null && (string?)body["username"] == (string?)user["username"] && (string?)body["password"] == (string?)user["password"];
        if (!byPassword && (token == null || !_tokens.Contains(token)))
        {
            throw new ApiException(401, "Login refused");
        }

        if (byPassword)
        {
            token = Guid.NewGuid().ToString("N");
            _tokens.Add(token);
        }

        return new JObject { ["access_token"] = token, ["refresh_token"] = Guid.NewGuid().ToString("N") };
    }

    private JObject CreateScene(JObject settings)
    {
        _models.Clear();
        _sceneSettings = settings;
        return Scene();
    }

    /// <summary>
    /// New settings are stored; an .fps file is read but its settings are not understood, so they
    /// are wiped and the answer is an empty scene, which the client reads as failed.
    /// </summary>
    private JObject UpdateScene(JObject body)
    {
        if (body["fps_file"] == null)
        {
            _sceneSettings = body;
            return Scene();
        }

        File.ReadAllBytes((string)body["fps_file"]!);
        _sceneSettings = null;
        return new JObject { ["models"] = new JArray(), ["material_usage"] = new JObject { ["volume_ml"] = 0, ["unsupported_volume_ml"] = 0 }, ["layer_count"] = 0 };
    }

    private JObject LoadForm(string file)
    {
        var saved = JsonConvert.DeserializeObject<SavedScene>(File.ReadAllText(file)) ?? throw new InvalidDataException($"{file} is not a scene");
        _models.Clear();
        _models.AddRange(saved.Models);
        _sceneSettings = saved.Settings;
        return Scene();
    }

    private JObject ImportModel(JObject body)
    {
        var file = Required(body, "file");
        var model = SceneModel.FromStl(file, (JObject?)body["orientation"]);
        _models.Add(model);
        return model.ToJson();
    }

    private JObject AutoSupport(JObject body)
    {
        foreach (var model in Selected(body))
        {
            model.HasSupports = true;
        }

        return Scene();
    }

    /// <summary>
    /// Places the models in a row along X, each the given spacing from the one before.
    /// </summary>
    private JObject AutoLayout(JObject body)
    {
        var spacing = (double?)body["model_spacing_mm"] ?? 0;
        var x = 0.0;
        foreach (var model in Selected(body))
        {
            model.Move(x - model.Min[0], -model.Min[1], -model.Min[2]);
            x = model.Max[0] + spacing;
        }

        return Scene();
    }

    private JObject SaveForm(string file)
    {
        File.WriteAllText(file, JsonConvert.SerializeObject(new SavedScene { Models = _models, Settings = _sceneSettings }));
        return new JObject();
    }

    private JObject Print(string printer, string jobName)
    {
        var device = Devices.FirstOrDefault(d => (string?)d["id"] == printer || (string?)d["ip_address"] == printer)
                     ?? throw new ApiException(404, $"No printer {printer}");
        if (!(bool)device["is_connected"]!)
        {
            throw new ApiException(400, $"Printer {printer} is offline");
        }

        if (_models.Count == 0)
        {
            throw new ApiException(400, "The scene is empty");
        }

        // Unlike the PreForm server, which slices the scene and sends the job to the printer, this
        // stub only checks that the device exists, is connected and has a non-empty scene, then
        // logs a line and returns a fresh GUID as the job id.
        var jobId = Guid.NewGuid().ToString();
        Console.WriteLine($"PRINTED job {jobId} \"{jobName}\" on {device["id"]}");
        return new JObject { ["job_id"] = jobId };
    }

    private JObject DeleteModel(string id)
    {
        if (_models.RemoveAll(m => m.Id == id) == 0)
        {
            throw new ApiException(404, $"No model {id}");
        }

        return new JObject();
    }

    private List<SceneModel> Selected(JObject body)
    {
        if (body["models"] is not JArray ids)
        {
            return _models;
        }

        return ids.Select(id => _models.FirstOrDefault(m => m.Id == (string?)id) ?? throw new ApiException(404, $"No model {id}")).ToList();
    }

    /// <summary>
    /// Volumes in millilitres from the meshes; the layer count from the tallest model and the
    /// layer thickness (0.1 mm when adaptive). An empty scene answers zeros.
    /// </summary>
    private JObject Scene()
    {
        var thickness = _sceneSettings?["layer_thickness_mm"]?.Type is JTokenType.Float or JTokenType.Integer ? (double)_sceneSettings["layer_thickness_mm"]! : 0.1;
        var height = _models.Count == 0 ? 0 : _models.Max(m => m.Max[2] - m.Min[2]);
        return new JObject
        {
            ["models"] = new JArray(_models.Select(m => m.ToJson())),
            ["scene_settings"] = _sceneSettings,
            ["material_usage"] = new JObject
            {
                ["volume_ml"] = _models.Sum(m => m.VolumeMl),
                ["unsupported_volume_ml"] = _models.Where(m => !m.HasSupports).Sum(m => m.VolumeMl),
            },
            ["layer_count"] = (int)Math.Ceiling(height / thickness),
        };
    }

    private static string Required(JObject body, string name) =>
        (string?)body[name] is { Length: > 0 } value ? value : throw new ApiException(400, $"\"{name}\" is missing");
}

internal class SavedScene
{
    public List<SceneModel> Models { get; set; } = [];
    public JObject? Settings { get; set; }
}

/// <summary>
/// A model in the scene: its STL file's bounds and volume, moved by the layout.
/// </summary>
internal class SceneModel
{
    public string Id { get; set; } = "";
    public string Name { get; set; } = "";
    public string OriginalFile { get; set; } = "";
    public JObject? Orientation { get; set; }
    public double[] Min { get; set; } = [0, 0, 0];
    public double[] Max { get; set; } = [0, 0, 0];
    public double VolumeMl { get; set; }
    public bool HasSupports { get; set; }

    /// <summary>
    /// Reads a binary STL: an 80-byte header, the facet count, then 50 bytes a facet.
    /// </summary>
    public static SceneModel FromStl(string file, JObject? orientation)
    {
        var bytes = File.ReadAllBytes(file);
        // Only binary STL is read in this stub. The PreForm server also imports ASCII STL and OBJ
        // files, but here such a file fails this check, and the InvalidDataException is answered
        // with status 400 by the catch in Handle.
        if (bytes.Length < 84 || bytes.Length != 84 + 50L * BitConverter.ToUInt32(bytes, 80))
        {
            throw new InvalidDataException($"{file} is not a binary STL file");
        }

        var model = new SceneModel
        {
            Id = Guid.NewGuid().ToString(),
            Name = Path.GetFileNameWithoutExtension(file),
            OriginalFile = file,
            Orientation = orientation ?? new JObject { ["x"] = 0.0, ["y"] = 0.0, ["z"] = 0.0 },
            Min = [double.MaxValue, double.MaxValue, double.MaxValue],
            Max = [double.MinValue, double.MinValue, double.MinValue],
        };
        var volume = 0.0;
        for (var offset = 84; offset < bytes.Length; offset += 50)
        {
            var v = Enumerable.Range(0, 9).Select(i => (double)BitConverter.ToSingle(bytes, offset + 12 + 4 * i)).ToArray();
            for (var i = 0; i < 9; i++)
            {
                model.Min[i % 3] = Math.Min(model.Min[i % 3], v[i]);
                model.Max[i % 3] = Math.Max(model.Max[i % 3], v[i]);
            }

            // Signed volume of the tetrahedron from the origin to the facet.
            volume += (v[0] * (v[4] * v[8] - v[5] * v[7]) - v[1] * (v[3] * v[8] - v[5] * v[6]) + v[2] * (v[3] * v[7] - v[4] * v[6])) / 6;
        }

        if (bytes.Length == 84)
        {
            model.Min = [0, 0, 0];
            model.Max = [0, 0, 0];
        }

        model.VolumeMl = Math.Abs(volume) / 1000;
        return model;
    }

    public void Move(double x, double y, double z)
    {
        double[] by = [x, y, z];
        for (var i = 0; i < 3; i++)
        {
            Min[i] += by[i];
            Max[i] += by[i];
        }
    }

    public JObject ToJson() => new()
    {
        ["id"] = Id,
        ["name"] = Name,
        ["position"] = Vector(Min),
        ["orientation"] = Orientation,
        ["scale"] = 1,
        ["units"] = "MILLIMETERS",
        ["bounding_box"] = new JObject { ["min_corner"] = Vector(Min), ["max_corner"] = Vector(Max) },
        ["original_file"] = OriginalFile,
        ["visible"] = true,
        ["has_supports"] = HasSupports,
        ["in_bounds"] = true,
    };

    private static JObject Vector(double[] v) => new() { ["x"] = v[0], ["y"] = v[1], ["z"] = v[2] };
}

internal class ApiException(int status, string message) : Exception(message)
{
    public int Status { get; } = status;
}
