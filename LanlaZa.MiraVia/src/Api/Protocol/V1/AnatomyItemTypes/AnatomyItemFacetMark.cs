using Google.Protobuf.Reflection;

namespace LanlaZa.MiraVia.Api.Protocol.V1.AnatomyItemTypes;

/// <summary>
/// Protobuf enum labelling facets of an anatomy item; OriginalName keeps the proto spelling for
/// JSON names.
/// </summary>
public enum AnatomyItemFacetMark
{
    /// <summary>
    /// Zero is the protobuf default, so an unset facet mark reads as None.
    /// </summary>
    [OriginalName("None")]
    None = 0,
    [OriginalName("OuterSurface")]
    OuterSurface = 1,
    [OriginalName("EnhancedCementGap")]
    EnhancedCementGap = 2,
    [OriginalName("CementGap")]
    CementGap = 3,
    [OriginalName("MarginLineArea")]
    MarginLineArea = 4,
    [OriginalName("EnhancedMarginLineArea")]
    EnhancedMarginLineArea = 5,
}
