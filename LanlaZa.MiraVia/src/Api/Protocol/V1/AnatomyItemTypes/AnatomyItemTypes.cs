/*
 * Defines two protobuf messages that share field names and numbers 1 and 2. NeededAnatomyItemData
 * holds two bool flags, and AnatomyItemData holds a Polyline and a ToothAnatomicalDirections
 * sub-message in those slots. The static reflection class builds the file descriptor from embedded
 * bytes that depend on the Primitives descriptor, and each message's Descriptor property picks its
 * entry by index. Writing goes from WriteTo and CalculateSize into InternalWriteTo. Parsing goes
 * from Parser or MergeFrom(CodedInputStream) into InternalMergeFrom, which reads tags until the
 * input ends and keeps unrecognised fields so they are written back out.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace LanlaZa.MiraVia.Api.Protocol.V1.AnatomyItemTypes {

/// <summary>
/// Holder for reflection information generated from AnatomyItemTypes.proto
/// </summary>
public static partial class AnatomyItemTypesReflection {
  #region Descriptor
  /// <summary>File descriptor for AnatomyItemTypes.proto</summary>
  public static pbr::FileDescriptor Descriptor {
    // Reading this property runs the static constructor first, so the returned descriptor is
    // already built by the time any message type asks for it.
    get { return descriptor; }
  }
  private static pbr::FileDescriptor descriptor;

  /// <summary>
  /// Runs once per process, before the first use of Descriptor; every message Descriptor lookup in
  /// this file goes through the object built here.
  /// </summary>
  static AnatomyItemTypesReflection() {
    // The base64 text is joined and turned back into the serialized descriptor bytes; its content
    // is only read by the protobuf runtime.
    byte[] descriptorData = global::System.Convert.FromBase64String(
        string.Concat(
          "ChZBbmF0b215SXRlbVR5cGVzLnByb3RvEh9MYW5sYVphLk1pcmFWaWEuQXBp",
          "LlByb3RvY29sLlYxGhBQcmltaXRpdmVzLnByb3RvIk4KFU5lZWRlZEFuYXRv",
          "bXlJdGVtRGF0YRISCgpNYXJnaW5MaW5lGAEgASgIEiEKGVRvb3RoQW5hdG9t",
          "aWNhbERpcmVjdGlvbnMYAiABKAgirwEKD0FuYXRvbXlJdGVtRGF0YRI9CgpN",
          "YXJnaW5MaW5lGAEgASgLMikuTGFubGFaYS5NaXJhVmlhLkFwaS5Qcm90b2Nv",
          "bC5WMS5Qb2x5bGluZRJdChlUb290aEFuYXRvbWljYWxEaXJlY3Rpb25zGAIg",
          "ASgLMjouTGFubGFaYS5NaXJhVmlhLkFwaS5Qcm90b2NvbC5WMS5Ub290aEFu",
          "YXRvbWljYWxEaXJlY3Rpb25zQjOqAjBMYW5sYVphLk1pcmFWaWEuQXBpLlBy",
          "b3RvY29sLlYxLkFuYXRvbXlJdGVtVHlwZXNiBnByb3RvMw=="));
    // Polyline and ToothAnatomicalDirections come from the Primitives file, so its descriptor is
    // passed as a dependency. The order of the type-info entries fixes the MessageTypes indices, 0
    // and 1, that the two Descriptor properties read, and the name arrays map descriptor fields to
    // the C# properties.
    descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
        new pbr::FileDescriptor[] { global::LanlaZa.MiraVia.Api.Protocol.V1.PrimitivesReflection.Descriptor, },
        new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
          new pbr::GeneratedClrTypeInfo(typeof(global::LanlaZa.MiraVia.Api.Protocol.V1.AnatomyItemTypes.NeededAnatomyItemData), global::LanlaZa.MiraVia.Api.Protocol.V1.AnatomyItemTypes.NeededAnatomyItemData.Parser, new[]{ "MarginLine", "ToothAnatomicalDirections" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::LanlaZa.MiraVia.Api.Protocol.V1.AnatomyItemTypes.AnatomyItemData), global::LanlaZa.MiraVia.Api.Protocol.V1.AnatomyItemTypes.AnatomyItemData.Parser, new[]{ "MarginLine", "ToothAnatomicalDirections" }, null, null, null, null)
        }));
  }
  #endregion
}
#region Messages
public sealed partial class NeededAnatomyItemData : pb::IMessage<NeededAnatomyItemData>
    , pb::IBufferMessage
{
  /// <summary>
  /// The factory gives the parser an empty instance, and the parser then fills it through
  /// InternalMergeFrom.
  /// </summary>
  private static readonly pb::MessageParser<NeededAnatomyItemData> _parser = new pb::MessageParser<NeededAnatomyItemData>(() => new NeededAnatomyItemData());
  /// <summary>
  /// Stays null until a field with an unrecognised tag is read or merged in; each method that uses
  /// it checks for null first.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<NeededAnatomyItemData> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Index 0 is valid only while this type is the first entry in the static constructor's
    // type-info array.
    get { return global::LanlaZa.MiraVia.Api.Protocol.V1.AnatomyItemTypes.AnatomyItemTypesReflection.Descriptor.MessageTypes[0]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public NeededAnatomyItemData() {
    // OnConstruction is a partial hook; with no implementing part, the call compiles away. Both
    // the copy constructor and the parser pass through here.
    OnConstruction();
  }

  partial void OnConstruction();

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public NeededAnatomyItemData(NeededAnatomyItemData other) : this() {
    // Bools are copied by value, so the copy is fully independent of the source; only the
    // unknown-field set needs an explicit Clone.
    marginLine_ = other.marginLine_;
    toothAnatomicalDirections_ = other.toothAnatomicalDirections_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public NeededAnatomyItemData Clone() {
    return new NeededAnatomyItemData(this);
  }

  /// <summary>Field number for the "MarginLine" field.</summary>
  public const int MarginLineFieldNumber = 1;
  /// <summary>
  /// Under proto3 rules, false is the default and is never written, so a false flag and an absent
  /// flag read back the same.
  /// </summary>
  private bool marginLine_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool MarginLine {
    get { return marginLine_; }
    set {
      marginLine_ = value;
    }
  }

  /// <summary>Field number for the "ToothAnatomicalDirections" field.</summary>
  public const int ToothAnatomicalDirectionsFieldNumber = 2;
  private bool toothAnatomicalDirections_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool ToothAnatomicalDirections {
    get { return toothAnatomicalDirections_; }
    set {
      toothAnatomicalDirections_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as NeededAnatomyItemData);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(NeededAnatomyItemData other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Fields are compared first, so a differing flag returns early without comparing unknown
    // fields.
    if (MarginLine != other.MarginLine) return false;
    if (ToothAnatomicalDirections != other.ToothAnatomicalDirections) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    // A false flag is skipped and leaves the hash unchanged. An all-default message therefore
    // hashes to 1, or to 1 combined with its unknown fields.
    if (MarginLine != false) hash ^= MarginLine.GetHashCode();
    if (ToothAnatomicalDirections != false) hash ^= ToothAnatomicalDirections.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Only true values reach the wire. MarginLine = true writes tag byte 8 (field 1 shifted left
    // 3, wire type 0) and then value byte 1.
    if (MarginLine != false) {
      output.WriteRawTag(8);
      output.WriteBool(MarginLine);
    }
    if (ToothAnatomicalDirections != false) {
      output.WriteRawTag(16);
      output.WriteBool(ToothAnatomicalDirections);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (MarginLine != false) {
      // One tag byte plus one byte for the bool. With both flags true and no unknown fields, the
      // size is 4, which matches what InternalWriteTo emits.
      size += 1 + 1;
    }
    if (ToothAnatomicalDirections != false) {
      size += 1 + 1;
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(NeededAnatomyItemData other) {
    if (other == null) {
      return;
    }
    // Only true values are copied over, so merging can set a flag but can never clear one that is
    // already true.
    if (other.MarginLine != false) {
      MarginLine = other.MarginLine;
    }
    if (other.ToothAnatomicalDirections != false) {
      ToothAnatomicalDirections = other.ToothAnatomicalDirections;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // ReadTag returns 0 at the end of the input or of the current length-limited message, which
    // ends the loop.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Unrecognised tags are stored with their values instead of being dropped, so
          // InternalWriteTo writes them back and a round trip keeps them.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 8: {
          MarginLine = input.ReadBool();
          break;
        }
        // Tag 16 is field 2 with wire type 0, the varint encoding used for bools.
        case 16: {
          ToothAnatomicalDirections = input.ReadBool();
          break;
        }
      }
    }
  }
}

public sealed partial class AnatomyItemData : pb::IMessage<AnatomyItemData>
    , pb::IBufferMessage
{
  private static readonly pb::MessageParser<AnatomyItemData> _parser = new pb::MessageParser<AnatomyItemData>(() => new AnatomyItemData());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<AnatomyItemData> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Index 1 matches this type's second position in the static constructor's type-info array.
    get { return global::LanlaZa.MiraVia.Api.Protocol.V1.AnatomyItemTypes.AnatomyItemTypesReflection.Descriptor.MessageTypes[1]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public AnatomyItemData() {
    OnConstruction();
  }

  partial void OnConstruction();

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public AnatomyItemData(AnatomyItemData other) : this() {
    // Sub-messages are cloned rather than shared, so changing a sub-message of the copy leaves the
    // original untouched. Null stays null.
    marginLine_ = other.marginLine_ != null ? other.marginLine_.Clone() : null;
    toothAnatomicalDirections_ = other.toothAnatomicalDirections_ != null ? other.toothAnatomicalDirections_.Clone() : null;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public AnatomyItemData Clone() {
    return new AnatomyItemData(this);
  }

  /// <summary>Field number for the "MarginLine" field.</summary>
  public const int MarginLineFieldNumber = 1;
  /// <summary>
  /// Presence is tracked by null. A null sub-message is not written, while an empty non-null one is
  /// written as a zero-length message.
  /// </summary>
  private global::LanlaZa.MiraVia.Api.Protocol.V1.Polyline marginLine_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::LanlaZa.MiraVia.Api.Protocol.V1.Polyline MarginLine {
    get { return marginLine_; }
    set {
      marginLine_ = value;
    }
  }

  /// <summary>Field number for the "ToothAnatomicalDirections" field.</summary>
  public const int ToothAnatomicalDirectionsFieldNumber = 2;
  private global::LanlaZa.MiraVia.Api.Protocol.V1.ToothAnatomicalDirections toothAnatomicalDirections_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::LanlaZa.MiraVia.Api.Protocol.V1.ToothAnatomicalDirections ToothAnatomicalDirections {
    get { return toothAnatomicalDirections_; }
    set {
      toothAnatomicalDirections_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as AnatomyItemData);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(AnatomyItemData other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // object.Equals handles a null on either side and otherwise calls the sub-message's own value
    // Equals, so two separate but equal polylines compare equal.
    if (!object.Equals(MarginLine, other.MarginLine)) return false;
    if (!object.Equals(ToothAnatomicalDirections, other.ToothAnatomicalDirections)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    // The null checks use the backing fields, so an absent sub-message adds nothing to the hash.
    if (marginLine_ != null) hash ^= MarginLine.GetHashCode();
    if (toothAnatomicalDirections_ != null) hash ^= ToothAnatomicalDirections.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    if (marginLine_ != null) {
      // Tag 10 is field 1 with wire type 2, which is length-delimited. WriteMessage writes the
      // sub-message's length before its bytes.
      output.WriteRawTag(10);
      output.WriteMessage(MarginLine);
    }
    if (toothAnatomicalDirections_ != null) {
      output.WriteRawTag(18);
      output.WriteMessage(ToothAnatomicalDirections);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (marginLine_ != null) {
      // One tag byte plus the length prefix and body. A polyline body of 20 bytes gives 1 + 1 + 20
      // = 22.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(MarginLine);
    }
    if (toothAnatomicalDirections_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ToothAnatomicalDirections);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(AnatomyItemData other) {
    if (other == null) {
      return;
    }
    // The merge is recursive. An empty sub-message is created only when none exists, then the
    // other's fields are merged into it, so fields already set here and absent in the other
    // survive.
    if (other.marginLine_ != null) {
      if (marginLine_ == null) {
        MarginLine = new global::LanlaZa.MiraVia.Api.Protocol.V1.Polyline();
      }
      MarginLine.MergeFrom(other.MarginLine);
    }
    if (other.toothAnatomicalDirections_ != null) {
      if (toothAnatomicalDirections_ == null) {
        ToothAnatomicalDirections = new global::LanlaZa.MiraVia.Api.Protocol.V1.ToothAnatomicalDirections();
      }
      ToothAnatomicalDirections.MergeFrom(other.ToothAnatomicalDirections);
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 10: {
          // A repeated occurrence of field 1 merges into the existing polyline rather than
          // replacing it, following protobuf's rule for embedded messages.
          if (marginLine_ == null) {
            MarginLine = new global::LanlaZa.MiraVia.Api.Protocol.V1.Polyline();
          }
          input.ReadMessage(MarginLine);
          break;
        }
        case 18: {
          // Tag 18 is field 2, length-delimited. As with field 1, the instance is created on the
          // first occurrence only, and later occurrences merge into it.
          if (toothAnatomicalDirections_ == null) {
            ToothAnatomicalDirections = new global::LanlaZa.MiraVia.Api.Protocol.V1.ToothAnatomicalDirections();
          }
          input.ReadMessage(ToothAnatomicalDirections);
          break;
        }
      }
    }
  }
}

#endregion

}

#endregion Designer generated code
