/*
 * Protobuf enum whose only usable member, Value, is 6643.
 */
using Google.Protobuf.Reflection;

namespace LanlaZa.MiraVia.Api.Protocol;

public enum NetworkDiscoveryPort
{
    [OriginalName("do_not_use_this_value")]
    DoNotUseThisValue = 0,
    [OriginalName("Value")]
    Value = 6643,
}
