/*
 * Checks that XmlSettings.Load reads the settings file shipped with the tests, and that
 * PrinterConfiguration builds its list from those base presets together with what the registry
 * holds. Each test empties the current user's PIC key through a RegistrySnapshot, which restores
 * the key on dispose, and reloads the settings. As a result, no test sees registry values written
 * by another test.
 */
using System.Text.Json;
using LanlaZa.MiraVia.Integration.Infrastructure.Core;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Preferences;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.PrinterConfigurations;
using Microsoft.Win32;
using Xunit;

namespace LanlaZa.MiraVia.Tests;

public sealed class PreferencesTests : IDisposable
{
    /// <summary>
    /// Field initializers run before the constructor body, so the key is already empty when
    /// XmlSettings.Load runs.
    /// </summary>
    private readonly RegistrySnapshot _registry = new(Registry.CurrentUser);

    public PreferencesTests()
    {
        XmlSettings.Load();
    }

    public void Dispose() => _registry.Dispose();

    [Fact]
    public void Load_ReadsTheShippedSettingsFile()
    {
        Assert.Equal(new[] { "ArchModel" }, XmlSettings.SourceApplications["Model Builder Express"]);
        Assert.Equal(new[] { "Splint" }, XmlSettings.SourceApplications["Splint Studio/Automate Nightguard"]);
        Assert.Equal("X", XmlSettings.CustomRotationAxis);
        Assert.Contains(XmlSettings.PrintSettings, ps => ps.sourceApplication == "Splint Studio/Automate Nightguard" && ps.printerName == "Form 4B" && ps.materialName == "Splint V1");
        // Exactly four touchpoint defaults are expected, and Splint V1's default size of 0.45
        // matches the touchpoint size of its preset below.
        Assert.Equal(4, XmlSettings.TouchpointSizeDefaults.Count);
        Assert.Equal(0.45, XmlSettings.TouchpointSizeDefaults.Single(t => t.Material == "Splint V1").DefaultSize);

        var splint = XmlSettings.BasePresets.Single(p => p.Name == "Splint V1 (Form 4B)");
        // The splint preset uses a custom orientation of 30 degrees; the axis it turns about comes
        // from CustomRotationAxis, which is "X" here.
        Assert.Equal((ModelOrientation.Custom, 30.0), (splint.orientation!.orientation, splint.orientation.customOrientation));
        Assert.Equal((RaftType.MiniRaft, 2.0, true, 1.2, 0.45, true, false),
            (splint.supportData!.raftType, splint.supportData.raftHeight, splint.supportData.breakawaySupports, splint.supportData.density,
             splint.supportData.touchpointSize, splint.supportData.internalSupports, splint.supportData.isOffByDefault));
        Assert.Equal("0.1", splint.LayerThickness);
        // A preset can have no support data at all, as the fast Grey V4 preset shows.
        Assert.Null(XmlSettings.BasePresets.Single(p => p.Name == "Model Grey V4 fast (Form 4B)").supportData);
    }

    [Fact]
    public void BasePresets_AreLockedAndAllDefaultOnAFirstRun_UntilTheUserUnticksOne()
    {
        // With the PIC key emptied, this call acts as a first run.
        var firstRun = PrinterConfiguration.GetConfigurationsStatic();

        Assert.Equal(XmlSettings.BasePresets.Select(p => p.Name), firstRun.Select(c => c.Name));
        Assert.All(firstRun, c => Assert.True(c.IsLocked && c.IsDefault));
        // The first run also writes the names of the locked presets to the registry as the
        // default-locked list, in the same order.
        Assert.Equal(firstRun.Select(c => c.Name), RegistryUtils.DefaultLockedPresets);

        // Unticking one locked preset is stored by name, and the next call to
        // GetConfigurationsStatic reflects it.
        Assert.True(RegistryUtils.TrySetLockedConfigurationDefault("Splint V1 (Form 4B)", false));
        var unticked = PrinterConfiguration.GetConfigurationsStatic();
        var mine = new PrinterConfiguration("Model Builder Express", "Form 4B", "Grey V4", "custom", "0.1", "FAST", null, null,
            isLocked: false, isDefault: true, "My profile");
        // The profile is stored as JSON with IncludeFields set, so its public fields are
        // serialized, and it gets a new Guid as its registry id.
        RegistryUtils.TryAddConfigurationJson(JsonSerializer.Serialize(mine, new JsonSerializerOptions { IncludeFields = true }), Guid.NewGuid());
        var withMine = PrinterConfiguration.GetConfigurationsStatic();

        Assert.Equal(new[] { "Splint V1 (Form 4B)" }, unticked.Where(c => !c.IsDefault).Select(c => c.Name));
        // Adding an unlocked user profile changes neither the default flags nor the order of the
        // locked presets.
        Assert.Equal(unticked.Select(c => c.IsDefault), withMine.Where(c => c.IsLocked).Select(c => c.IsDefault));
        Assert.Equal(5, withMine.Count);
    }
}
