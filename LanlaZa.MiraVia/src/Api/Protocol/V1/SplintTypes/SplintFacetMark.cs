/*
 * Protobuf enum labelling splint facets as outer or inner surface, with None as the zero default.
 */
using Google.Protobuf.Reflection;

namespace LanlaZa.MiraVia.Api.Protocol.V1.SplintTypes;

public enum SplintFacetMark
{
    [OriginalName("None")]
    None = 0,
    [OriginalName("OuterSurface")]
    OuterSurface = 1,
    [OriginalName("InnerSurface")]
    InnerSurface = 2,
}
