/*
 * Protobuf enum; Current (1) is usable, zero is the default.
 */
using Google.Protobuf.Reflection;

namespace LanlaZa.MiraVia.Api.Protocol.V1;

public enum MinorVersion
{
    [OriginalName("do_not_use_this_field")]
    DoNotUseThisField = 0,
    [OriginalName("Current")]
    Current = 1,
}
