/*
 * Protobuf enum labelling facets of a screw-retained crown, with None as the zero default for an
 * unset mark.
 */
using Google.Protobuf.Reflection;

namespace LanlaZa.MiraVia.Api.Protocol.V1.ScrewRetainedCrownTypes;

public enum ScrewRetainedCrownFacetMark
{
    [OriginalName("None")]
    None = 0,
    [OriginalName("Base")]
    Base = 1,
    [OriginalName("TopCap")]
    TopCap = 2,
    [OriginalName("ScrewHole")]
    ScrewHole = 3,
    [OriginalName("ExitProfile")]
    ExitProfile = 4,
}
