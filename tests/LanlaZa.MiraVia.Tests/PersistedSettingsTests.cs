/*
 * Checks what RegistryUtils writes to and reads from the current user's registry hive: ports,
 * packed colours, the PreForm action, default printers, locked presets and configuration JSON. The
 * last test also reads a profile back through PrinterConfiguration. Each test holds a
 * RegistrySnapshot of the hive and disposes it with the test, and the first test expects the
 * fall-back values that apply while the port values are absent.
 */
using System.Text.Json;
using LanlaZa.MiraVia.Integration.Infrastructure.Core;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Preferences;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.PrinterConfigurations;
using Microsoft.Win32;
using Xunit;

namespace LanlaZa.MiraVia.Tests;

/// <summary>
/// What the control panel and the profile editor save, through the code that runs without WPF.
/// </summary>
public sealed class PersistedSettingsTests : IDisposable
{
    private readonly RegistrySnapshot _registry = new(Registry.CurrentUser);

    public void Dispose() => _registry.Dispose();

    [Fact]
    public void Ports_RoundTrip_AndFallBackWhenAbsent()
    {
        // With no values stored, the PIC port reads 0 and the server port 44388.
        Assert.Equal((0, 44388), (RegistryUtils.PICPort, RegistryUtils.ServerPort));

        RegistryUtils.PICPort = 30152;
        RegistryUtils.ServerPort = 65535;

        Assert.Equal((30152, 65535), (RegistryUtils.PICPort, RegistryUtils.ServerPort));
    }

    [Theory]
    [InlineData(200, 10, 20, 30)]
    [InlineData(127, 255, 0, 128)]
    [InlineData(255, 255, 100, 0)]
    public void Colours_RoundTripAsPackedArgb(byte a, byte r, byte g, byte b)
    {
        // The channels are passed in a rotated order to each setter, so each colour slot holds a
        // different arrangement and a slot mix-up would show.
        Assert.True(RegistryUtils.TrySetSelectedPrinterColor(r, g, b, a));
        Assert.True(RegistryUtils.TrySetValidPrinterColor(g, b, a, r));
        Assert.True(RegistryUtils.TrySetEmptyPrinterColor(b, a, r, g));

        Assert.True(RegistryUtils.TryGetSelectedPrinterColor(out var r1, out var g1, out var b1, out var a1));
        Assert.True(RegistryUtils.TryGetValidPrinterColor(out var r2, out var g2, out var b2, out var a2));
        Assert.True(RegistryUtils.TryGetEmptyPrinterColor(out var r3, out var g3, out var b3, out var a3));
        Assert.Equal((r, g, b, a), (r1, g1, b1, a1));
        Assert.Equal((g, b, a, r), (r2, g2, b2, a2));
        Assert.Equal((b, a, r, g), (r3, g3, b3, a3));
        using var key = Registry.CurrentUser.OpenSubKey(RegistrySnapshot.PicKey);
        // The colour is stored as a single ARGB integer: a = 200, r = 10, g = 20, b = 30 packs to
        // 0xC80A141E, which reads back as the signed value -938863586.
        Assert.Equal(unchecked((int)((uint)a << 24 | (uint)r << 16 | (uint)g << 8 | b)), key!.GetValue("SelectedPrinterColor"));
    }

    [Theory]
    [InlineData(PreFormAction.OpenPreform, "OPEN")]
    [InlineData(PreFormAction.PrintFile, "PRINT")]
    [InlineData(PreFormAction.OpenAndPrint, "OPEN_PRINT")]
    public void PreformAction_IsStoredAsItsText(PreFormAction action, string text)
    {
        // The action is written as text, OPEN, PRINT or OPEN_PRINT, not as its number.
        RegistryUtils.PreformAction = action;

        using var key = Registry.CurrentUser.OpenSubKey(RegistrySnapshot.PicKey);
        Assert.Equal(text, key!.GetValue("PreformAction"));
        Assert.Equal(action, RegistryUtils.PreformAction);
    }

    [Fact]
    public void PreformAction_ReadsTextInAnyCase_AndUnknownTextAsOpen()
    {
        // Lower-case text is still read as OpenAndPrint.
        Assert.True(RegistryUtils.TrySetRegistryValue(RegistryBaseKey.CurrentUser, RegistrySnapshot.PicKey, "PreformAction", "open_print"));
        Assert.Equal(PreFormAction.OpenAndPrint, RegistryUtils.PreformAction);

        Assert.True(RegistryUtils.TrySetRegistryValue(RegistryBaseKey.CurrentUser, RegistrySnapshot.PicKey, "PreformAction", "SEND"));
        // Text that is no known action makes the read report failure while still giving
        // OpenPreform as the action.
        Assert.False(RegistryUtils.TryGetPreformAction(out var action));
        Assert.Equal(PreFormAction.OpenPreform, action);
    }

    [Fact]
    public void DefaultPrinters_AreReplacedAsTheControlPanelWritesThem()
    {
        RegistryUtils.TrySetDefaultPrinters(new Dictionary<string, string> { ["Form 3B/3B+"] = "Form3BPlus-Lab1", ["Form 4B"] = "Form4B-Lab2" });

        // Deleting before writing is what removes the old Form 4B entry; the new map then holds
        // only its single pair.
        RegistryUtils.TryDeleteDefaultPrinters();
        RegistryUtils.TrySetDefaultPrinters(new Dictionary<string, string> { ["Form 3B/3B+"] = "Form3B-Lab3" });

        Assert.True(RegistryUtils.TryGetDefaultPrinters(out var printers));
        Assert.Equal(new Dictionary<string, string> { ["Form 3B/3B+"] = "Form3B-Lab3" }, printers);
    }

    [Fact]
    public void LockedDefaults_AreAddedOnceAndRemoved()
    {
        RegistryUtils.TrySetLockedConfigurationDefault("A", true);
        RegistryUtils.TrySetLockedConfigurationDefault("B", true);
        // Adding A a second time must not list it twice, and the first-added order is kept.
        RegistryUtils.TrySetLockedConfigurationDefault("A", true);
        Assert.Equal(new[] { "A", "B" }, RegistryUtils.DefaultLockedPresets);

        RegistryUtils.TrySetLockedConfigurationDefault("A", false);
        Assert.Equal(new[] { "B" }, RegistryUtils.DefaultLockedPresets);
    }

    [Fact]
    public void ConfigurationJsons_AssignedWithOneRemoved_KeepTheOthersUnderTheirIds()
    {
        var removed = Guid.NewGuid();
        var kept = Guid.NewGuid();
        RegistryUtils.TryAddConfigurationJson("removed", removed);
        RegistryUtils.TryAddConfigurationJson("kept", kept);

        // The list is assigned back with one pair removed, and each remaining JSON must stay under
        // its own id.
        RegistryUtils.ConfigurationJsons = RegistryUtils.ConfigurationJsons.Where(c => c.id != removed).ToList();

        Assert.Equal(new[] { (kept, "kept") }, RegistryUtils.ConfigurationJsons);
    }

    [Fact]
    public void AConfigurationWrittenAsTheControlPanelWritesIt_IsReadBackWithItsOrientationAndSupports()
    {
        XmlSettings.Load();
        // System.Text.Json writes public fields only with IncludeFields, and the orientation and
        // supportData values are read back as fields.
        var written = new PrinterConfiguration("Model Builder Express", "Form 4B", "Grey V4", "custom", "0.1", "FAST",
            new Orientation(ModelOrientation.Custom, -45), new SupportData(RaftType.MiniRaft, false, 3, true, 1.5, 0.35, true, false),
            isLocked: false, isDefault: true, "My profile");
        var id = Guid.NewGuid();
        RegistryUtils.TryAddConfigurationJson(JsonSerializer.Serialize(written, new JsonSerializerOptions { IncludeFields = true }), id);

        // Locked profiles are returned as well; the one written here is the only unlocked profile.
        var read = PrinterConfiguration.GetConfigurationsStatic().Single(c => !c.IsLocked);

        // The Id comes from the id passed to TryAddConfigurationJson, not from the JSON text.
        Assert.Equal((id, "My profile", "Model Builder Express", "Form 4B", "Grey V4", "custom", "0.1", "FAST", true),
            (read.Id, read.Name, read.SourceApplication, read.Printer, read.Material, read.Preset, read.LayerThickness, read.PrintSetting, read.IsDefault));
        Assert.Equal((ModelOrientation.Custom, -45.0), (read.orientation!.orientation, read.orientation.customOrientation));
        Assert.Equal((RaftType.MiniRaft, false, 3.0, true, 1.5, 0.35, true, false),
            (read.supportData!.raftType, read.supportData.raftLabel, read.supportData.raftHeight, read.supportData.breakawaySupports,
             read.supportData.density, read.supportData.touchpointSize, read.supportData.internalSupports, read.supportData.isOffByDefault));
        // With this unlocked profile marked as default, no locked profile may also report itself
        // as default.
        Assert.DoesNotContain(PrinterConfiguration.GetConfigurationsStatic(), c => c.IsLocked && c.IsDefault);
    }
}
