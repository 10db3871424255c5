/*
 * Protobuf enum labelling surgical-guide facets; None is the zero default.
 */
using Google.Protobuf.Reflection;

namespace LanlaZa.MiraVia.Api.Protocol.V1.SurgicalGuideTypes;

public enum SurgicalGuideFacetMark
{
    [OriginalName("None")]
    None = 0,
    [OriginalName("OuterSurface")]
    OuterSurface = 1,
    /// <summary>
    /// SleeveCylinder and Sleeve are separate members, numbered 2 and 4.
    /// </summary>
    [OriginalName("SleeveCylinder")]
    SleeveCylinder = 2,
    [OriginalName("InnerSurface")]
    InnerSurface = 3,
    [OriginalName("Sleeve")]
    Sleeve = 4,
}
