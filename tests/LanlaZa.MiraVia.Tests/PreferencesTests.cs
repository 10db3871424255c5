using LanlaZa.MiraVia.Integration.Infrastructure.Core;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Preferences;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.PrinterConfigurations;
using Microsoft.Win32;
using Xunit;

namespace LanlaZa.MiraVia.Tests;

public sealed class PreferencesTests : IDisposable
{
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
        Assert.Equal("X", XmlSettings.CustomRotationAxys);
        Assert.Contains(XmlSettings.PrintSettings, ps => ps.sourceApplication == "Splint Studio/Automate Nightguard" && ps.printerName == "Form 4B" && ps.materialName == "Splint V1");
        Assert.Equal(4, XmlSettings.TouchpointSizeDefaults.Count);
        Assert.Equal(0.45, XmlSettings.TouchpointSizeDefaults.Single(t => t.Material == "Splint V1").DefaultSize);

        var splint = XmlSettings.BasePresets.Single(p => p.Name == "Splint V1 (Form 4B)");
        Assert.Equal((ModelOrientation.Custom, 30.0), (splint.orientation!.orientation, splint.orientation.customOrientation));
        Assert.Equal((RaftType.MiniRaft, 2.0, true, 1.2, 0.45, true, false),
            (splint.supportData!.raftType, splint.supportData.raftHeight, splint.supportData.breakawaySupports, splint.supportData.density,
             splint.supportData.touchpointSize, splint.supportData.internalSupports, splint.supportData.isOffByDefault));
        Assert.Equal("0.1", splint.LayerThickness);
        Assert.Null(XmlSettings.BasePresets.Single(p => p.Name == "Model Grey V4 fast (Form 4B)").supportData);
    }

    [Fact]
    public void BasePresets_AreLockedAndAllDefaultOnAFirstRun_ThenOnlyTheOnesMadeDefault()
    {
        var firstRun = PrinterConfiguration.GetConfigurationsStatic();

        Assert.Equal(XmlSettings.BasePresets.Select(p => p.Name), firstRun.Select(c => c.Name));
        Assert.All(firstRun, c => Assert.True(c.IsLocked && c.IsDefault));

        Assert.True(RegistryUtils.TrySetLockedConfigurationDefault("Splint V1 (Form 4B)", true));
        var later = PrinterConfiguration.GetConfigurationsStatic();

        Assert.Equal(new[] { "Splint V1 (Form 4B)" }, later.Where(c => c.IsDefault).Select(c => c.Name));
        Assert.Equal(4, later.Count);
    }
}
