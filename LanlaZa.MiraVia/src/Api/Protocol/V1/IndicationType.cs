/*
 * Protobuf enum naming the kind of restoration or appliance; ArchModel, Bridge,
 * ScrewRetainedCrown, Splint and SurgicalGuide each have a facet-mark enum in a namespace of
 * matching name.
 */
using Google.Protobuf.Reflection;

namespace LanlaZa.MiraVia.Api.Protocol.V1;

public enum IndicationType
{
    /// <summary>
    /// Zero is the protobuf default, so an unset indication reads as NoValue.
    /// </summary>
    [OriginalName("NoValue")]
    NoValue = 0,
    [OriginalName("Crown")]
    Crown = 1,
    [OriginalName("Inlay")]
    Inlay = 2,
    [OriginalName("Veneer")]
    Veneer = 3,
    [OriginalName("SurgicalGuide")]
    SurgicalGuide = 4,
    [OriginalName("ScrewRetainedCrown")]
    ScrewRetainedCrown = 5,
    [OriginalName("Splint")]
    Splint = 6,
    [OriginalName("ArchModel")]
    ArchModel = 7,
    [OriginalName("Bridge")]
    Bridge = 8,
    [OriginalName("CrownPontic")]
    CrownPontic = 9,
}
