/*
 * Protobuf enum labelling bridge facets; members 0 to 5 match AnatomyItemFacetMark name for name.
 */
using Google.Protobuf.Reflection;

namespace LanlaZa.MiraVia.Api.Protocol.V1.BridgeTypes;

public enum BridgeFacetMark
{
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
    /// <summary>
    /// Pontic is the one member that AnatomyItemFacetMark lacks.
    /// </summary>
    [OriginalName("Pontic")]
    Pontic = 6,
}
