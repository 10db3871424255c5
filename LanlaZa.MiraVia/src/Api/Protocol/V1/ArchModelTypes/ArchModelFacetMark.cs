/*
 * Protobuf enum that defines only None, the zero default.
 */
using Google.Protobuf.Reflection;

namespace LanlaZa.MiraVia.Api.Protocol.V1.ArchModelTypes;

public enum ArchModelFacetMark
{
    [OriginalName("None")]
    None = 0,
}
