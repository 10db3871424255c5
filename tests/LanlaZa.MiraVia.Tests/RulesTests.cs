/*
 * Unit tests for the rules behind the print job: the support data factory resolved from
 * ServerModule, the range and vectors of Orientation, and how PrinterConfiguration parses and
 * compares layer thickness. Orientation vectors depend on XmlSettings.CustomRotationAxis, which
 * WithRotationAxis sets through reflection and reloads from the settings file afterwards. The
 * thickness test switches the thread to a German culture and restores it in a finally block.
 */
using System.Globalization;
using Autofac;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing.Factories;
using LanlaZa.MiraVia.Integration.Server.Core.DependencyInjection;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Preferences;
using LanlaZa.MiraVia.Integration.Server.TrayIcon.Views.PrinterConfigurations;
using Xunit;

namespace LanlaZa.MiraVia.Tests;

/// <summary>
/// The rules the print job rests on: support data, orientation and layer thickness.
/// </summary>
public class RulesTests
{
    [Theory]
    [InlineData(RaftType.FullRaft, "FULL_RAFT")]
    [InlineData(RaftType.MiniRaft, "MINI_RAFTS")]
    [InlineData(RaftType.None, "NONE")]
    public void SupportData_NamesTheRaftTypeAsPreFormDoes(RaftType raftType, string expected)
    {
        Assert.Equal(expected, SupportDataFactory().CreateSupportData(raftType, false, 0, false, 0, 0, false).RaftType);
    }

    [Fact]
    public void SupportData_RefusesNegativeValuesAndUnknownRaftTypes()
    {
        var factory = SupportDataFactory();

        // A negative value in the fifth, sixth or third argument is each rejected, and -0.1 is
        // enough to trigger it.
        Assert.Throws<ArgumentException>(() => factory.CreateSupportData(RaftType.None, false, 0, false, -0.1, 0, false));
        Assert.Throws<ArgumentException>(() => factory.CreateSupportData(RaftType.None, false, 0, false, 0, -0.1, false));
        Assert.Throws<ArgumentException>(() => factory.CreateSupportData(RaftType.None, false, -0.1, false, 0, 0, false));
        // An integer cast to RaftType that does not name a known raft type is refused as well.
        Assert.Throws<ArgumentException>(() => factory.CreateSupportData((RaftType)7, false, 0, false, 0, 0, false));
    }

    [Fact]
    public void Orientation_TakesACustomAngleFromMinus180To180_AndZeroForTheOthers()
    {
        // Both -180 and 180 are accepted, so the range is inclusive; 180.5 is already outside it.
        Assert.Equal(-180, new Orientation(ModelOrientation.Custom, -180).customOrientation);
        Assert.Equal(180, new Orientation(ModelOrientation.Custom, 180).customOrientation);
        Assert.Throws<ArgumentException>(() => new Orientation(ModelOrientation.Custom, 180.5));
        // Any kind other than Custom ignores the angle, so 500 is stored as 0.
        Assert.Equal(0, new Orientation(ModelOrientation.Vertical, 500).customOrientation);
    }

    [Theory]
    [InlineData(ModelOrientation.Flat, "X", 0, 0, 0)]
    [InlineData(ModelOrientation.Vertical, "Z", -90, 0, 0)]
    [InlineData(ModelOrientation.Custom, "X", 25, 0, 0)]
    [InlineData(ModelOrientation.Custom, "y", 0, 25, 0)]
    [InlineData(ModelOrientation.Custom, "Z", 0, 0, 25)]
    public void Orientation_GivesTheVectorForItsKindAndTheRotationAxis(ModelOrientation kind, string axis, double x, double y, double z)
    {
        // Each case passes 25, and only Custom uses it. For example, Custom about "y" gives (0,
        // 25, 0), so the axis letter is matched regardless of case, while Vertical gives -90 on X
        // even with axis "Z".
        var vector = WithRotationAxis(axis, () => new Orientation(kind, 25).ToVector());

        Assert.Equal((x, y, z), (vector!.X, vector.Y, vector.Z));
    }

    [Fact]
    public void Orientation_None_GivesNoVector()
    {
        Assert.Null(WithRotationAxis("X", () => new Orientation(ModelOrientation.None).ToVector()));
    }

    [Fact]
    public void LayerThickness_KeepsNumbersInvariant_AndAnythingElseIsAdaptive()
    {
        var culture = Thread.CurrentThread.CurrentCulture;
        // In de-DE the decimal mark is a comma, so the assertions show that thickness is parsed
        // and written with the invariant culture.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            // "0.050" is parsed and written back as "0.05".
            Assert.Equal("0.05", Configuration("0.050").LayerThickness);
            Assert.Equal("0.1", new PrinterConfiguration("app", "printer", "material", "preset", 0.1, "DEFAULT", null, null, false, false, "name").LayerThickness);
            Assert.Equal(PrinterConfiguration.ADAPTIVE_STR, Configuration("auto").LayerThickness);
            // "0,05" does not parse under the invariant culture and becomes adaptive, just like
            // "auto".
            Assert.Equal(PrinterConfiguration.ADAPTIVE_STR, Configuration("0,05").LayerThickness);
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    [Fact]
    public void SameLayerThicknessValue_MatchesAdaptiveOrAnEqualDouble()
    {
        Assert.True(Configuration("ADAPTIVE").SameLayerThicknessValue("ADAPTIVE"));
        Assert.True(Configuration("0.05").SameLayerThicknessValue(0.05));
        // A string matches only the adaptive value, so "0.05" is not equal to 0.05 given as a
        // string, and null matches nothing.
        Assert.False(Configuration("0.05").SameLayerThicknessValue("0.05"));
        Assert.False(Configuration("0.05").SameLayerThicknessValue(0.1));
        Assert.False(Configuration("0.05").SameLayerThicknessValue("ADAPTIVE"));
        Assert.False(Configuration("ADAPTIVE").SameLayerThicknessValue(null!));
    }

    private static PrinterConfiguration Configuration(string layerThickness) =>
        new("app", "printer", "material", "preset", layerThickness, "DEFAULT", null, null, false, false, "name");

    /// <summary>
    /// Each call builds a new container from ServerModule and resolves the factory from it.
    /// </summary>
    private static ISupportDataFactory SupportDataFactory()
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule<ServerModule>();
        return builder.Build().Resolve<ISupportDataFactory>();
    }

    /// <summary>
    /// Runs the call with the preferences' custom rotation axis set as given, then loads them again.
    /// </summary>
    private static T WithRotationAxis<T>(string axis, Func<T> call)
    {
        // Loading first gives fresh settings for the axis to be written into, and the load in the
        // finally block puts back the value from the file even if the call throws.
        XmlSettings.Load();
        typeof(XmlSettings).GetProperty(nameof(XmlSettings.CustomRotationAxis))!.SetValue(null, axis);
        try
        {
            return call();
        }
        finally
        {
            XmlSettings.Load();
        }
    }
}
