/*
 * Protobuf enum that defines only NotUsed, the zero default.
 */
using Google.Protobuf.Reflection;

namespace LanlaZa.MiraVia.Api.Protocol.V1;

public enum ErrorCategory
{
    [OriginalName("NotUsed")]
    NotUsed = 0,
}
