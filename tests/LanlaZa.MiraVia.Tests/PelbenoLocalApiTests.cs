using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using LanlaZa.MiraVia.Api.Protocol.V1;
using LanlaZa.MiraVia.Integration.Server.Infrastructure;
using PelbenoAPI.BL;
using PelbenoAPI.BL.Impl;
using Xunit;

namespace LanlaZa.MiraVia.Tests;

public sealed class PelbenoLocalApiTests : IDisposable
{
    private readonly PreFormServerStandIn _server = new();
    private readonly PelbenoLocalAPI _api;

    public PelbenoLocalApiTests()
    {
        _api = new PelbenoLocalAPI(_server.Port);
    }

    public void Dispose()
    {
        _api.Dispose();
        _server.Dispose();
    }

    [Fact]
    public async Task DevicesAndMaterials_AreReadIntoTheModelClasses()
    {
        var devices = await _api.GetDevicesAsync();
        var types = await _api.ListMaterialsAsync();

        Assert.Equal(4, devices.Count);
        // Only three of the four devices are online, and they must keep the server's order.
        Assert.Equal(new[] { "Form3BPlus-Lab1", "Form4B-Lab2", "Form3B-Lab3" }, devices.DeviceList.Where(d => d.IsOnline).Select(d => d.Id));
        var form3B = types.PrinterTypesList.Single(t => t.Label == "Form 3B/3B+");
        Assert.Contains("Form 3B+", form3B.SupportedProductNames);
        var settings = form3B.Materials.Single(m => m.Label == "Model V3").MaterialSettings.Select(s => s.SceneSettings).ToList();
        // LayerThickness can be a number or a text: this material has one setting of each kind,
        // 0.1 and "ADAPTIVE".
        Assert.Equal(new object[] { 0.1, "ADAPTIVE" }, settings.Select(s => s.LayerThickness));
        Assert.Equal("MODEL-V3", settings[0].MaterialCode);
    }

    [Fact]
    public async Task Login_WithUserAndPassword_ThenWithTheToken_AndLogout()
    {
        var byPassword = await _api.LoginAsync(Secure("operator"), Secure("print-lab"));
        // The token from the password login is used for a second login, which shows the server
        // accepts the token it issued.
        var byToken = await _api.LoginAsync(Secure(byPassword.AccessToken));
        await _api.LogoutAsync();

        Assert.True(byPassword.IsSuccessfullyLoggedIn);
        Assert.True(byToken.IsSuccessfullyLoggedIn);
        _server.WaitForLine(l => l.StartsWith("POST /logout/"));
    }

    [Fact]
    public async Task Login_IsRefused_ForAWrongPasswordOrAnUnknownToken()
    {
        var wrongPassword = await Assert.ThrowsAsync<HttpRequestException>(() => _api.LoginAsync(Secure("operator"), Secure("guess")));
        await Assert.ThrowsAsync<HttpRequestException>(() => _api.LoginAsync(Secure("not-issued")));

        // The message must carry the status code and the server's error text.
        Assert.Contains("401: Login refused", wrongPassword.Message);
    }

    [Fact]
    public async Task Scene_ImportUpdateSupportLayoutExportPrintLoadAndDelete()
    {
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        // The first cube gets orientation X = -90; the second passes no orientation, which the
        // serializer leaves out of the body.
        var first = await _api.ImportModelAsync(WriteCube(folder, "first.stl", 10), ModelRepariBehaviour.IGNORE, new PelbenoAPI.BL.Vector3 { X = -90 });
        var second = await _api.ImportModelAsync(WriteCube(folder, "second.stl", 20), ModelRepariBehaviour.IGNORE, null!);
        var settings = new SceneSettings { MachineType = "FORM-3B-0", MaterialCode = "GREY-V4", PrintSetting = "DEFAULT", LayerThickness = 0.1 };

        var scene = await _api.UpdateSceneAsync(settings);
        // Supports are generated for the first model only, so the layout below reports supports as
        // true then false.
        await _api.GenerateSupportsAsync(new SupportDataModelsParams { Models = [first.Id], Density = 1, RaftType = "FULL_RAFT" });
        // With a spacing of 3, the second cube starts at 13, which is the first cube's 10 mm edge
        // plus the gap.
        var laidOut = await _api.AutoLayoutAllModels(3, true, true, true, true);
        var formFile = Path.Combine(folder, "scene.form");
        await _api.ExportAsync(formFile);
        var job = await _api.PrintAsync("127.0.0.2", "second_rotated.stl");
        await _api.DeleteModel(first.Id);
        // The scene is loaded from the file exported before the first model was deleted, so both
        // models come back.
        var loaded = await _api.CreateSceneAsync(formFile);

        Assert.Equal("first", first.Name);
        Assert.Equal(-90, first.Orientation.X);
        Assert.Equal(Path.Combine(folder, "second.stl"), second.OriginalFile);
        Assert.True(scene.Success);
        Assert.Equal(settings, scene.SceneSettings);
        Assert.Equal(200, scene.LayerCount);
        Assert.Equal(9, scene.MaterialUsage.Volume, 6);
        Assert.Equal(new[] { true, false }, laidOut.Models.Select(m => m.HasSupports));
        Assert.Equal(new[] { 0.0, 13.0 }, laidOut.Models.Select(m => m.Position.X));
        Assert.False(string.IsNullOrWhiteSpace(job.JobId));
        _server.WaitForLine(l => l.Contains($"PRINTED job {job.JobId}") && l.EndsWith("on Form4B-Lab2"));
        Assert.Equal(new[] { first.Id, second.Id }, loaded.Models.Select(m => m.Id));
        Assert.Equal(settings, loaded.SceneSettings);
    }

    [Fact]
    public async Task ImportModel_FailsForAMissingOrBrokenFile()
    {
        var broken = Path.GetTempFileName();
        File.WriteAllText(broken, "not an stl");

        // One path does not exist and the other holds text, not STL; each import must fail with an
        // exception.
        await Assert.ThrowsAsync<HttpRequestException>(() => _api.ImportModelAsync(broken + ".missing", ModelRepariBehaviour.IGNORE, null!));
        await Assert.ThrowsAsync<HttpRequestException>(() => _api.ImportModelAsync(broken, ModelRepariBehaviour.IGNORE, null!));
        // Empty scene settings are not an HTTP failure: the reply arrives and reports Success as
        // false.
        var empty = await _api.UpdateSceneAsync(new SceneSettings());
        Assert.False(empty.Success);
    }

    [Fact]
    public async Task ACallWhileNothingListens_IsAConnectionError()
    {
        _api.SetAPIPort(PreFormServerStandIn.FreePort());

        var ex = await Assert.ThrowsAsync<HttpRequestException>(() => _api.GetDevicesAsync());

        // A refused connection surfaces as the client's own HttpRequestException wrapping a
        // SocketException, not as a server error.
        Assert.IsAssignableFrom<SocketException>(ex.InnerException);
    }

    /// <summary>
    /// NetworkCredential is used here only to turn plain text into a SecureString.
    /// </summary>
    private static System.Security.SecureString Secure(string text) => new NetworkCredential("", text).SecurePassword;

    /// <summary>
    /// A closed cube of the given edge, standing on z = 0, written as binary STL.
    /// </summary>
    internal static string WriteCube(string folder, string name, double edge)
    {
        var path = Path.Combine(folder, name);
        Utils.SaveStl(Cube(edge), path);
        return path;
    }

    internal static Mesh Cube(double edge)
    {
        var mesh = new Mesh();
        for (var i = 0; i < 8; i++)
        {
            // The bits of i select the corner: bit 0 sets X, bit 1 sets Y and bit 2 sets Z, so i =
            // 5 (binary 101) gives (edge, 0, edge).
            mesh.Vertices.Add(new Point3d { X = (i & 1) * edge, Y = (i >> 1 & 1) * edge, Z = (i >> 2 & 1) * edge });
        }

        // Two triangles for each of the six faces, three corner indices each: 36 entries, 12
        // facets.
        int[] corners = [0, 2, 3, 0, 3, 1, 4, 5, 7, 4, 7, 6, 0, 1, 5, 0, 5, 4, 2, 6, 7, 2, 7, 3, 0, 4, 6, 0, 6, 2, 1, 3, 7, 1, 7, 5];
        for (var f = 0; f < 36; f += 3)
        {
            // Normals are left at zero.
            mesh.Facets.Add(new Facet { V0Idx = corners[f], V1Idx = corners[f + 1], V2Idx = corners[f + 2], Normal = new DirectionVector() });
        }

        return mesh;
    }
}
