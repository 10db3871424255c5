/*
 * Protobuf enum; Value (1) is usable, zero is the default.
 */
using Google.Protobuf.Reflection;

namespace LanlaZa.MiraVia.Api.Protocol.V1;

public enum MajorVersionV1
{
    [OriginalName("do_not_use")]
    DoNotUse = 0,
    [OriginalName("Value")]
    Value = 1,
}
