/*
 * Immutable support settings for a print: the constructor rejects a negative density, touchpoint
 * size or height above raft, and turns the raft type enum into the text form stored in RaftType.
 */
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;

namespace LanlaZa.MiraVia.Integration.Server.Printing
{
  internal class SupportData : ISupportData
  {
    public string RaftType { get; }
    public bool RaftLabel { get; }
    public bool BreakawaySupports { get; }
    public double Density { get; }
    public double TouchpointSize { get; }
    public bool InternalSupports { get; }

    public double HeightAboveRaft { get; }


    public SupportData(Infrastructure.Printing.RaftType raftType,
                       bool raftLabel,
                       double heightAboveRaft,
                       bool breakawaySupports,
                       double density,
                       double touchpointSize,
                       bool internalSupports)
    {
      // Checks run in this order, so with density -1 and touchpointSize -2 only the density error
      // is reported; zero passes every check.
      if (density < 0.0)
      {
        throw new ArgumentException($"'{nameof(density)}' cannot be less than 0.", nameof(density));
      }
      if (touchpointSize < 0.0)
      {
        throw new ArgumentException($"'{nameof(touchpointSize)}' cannot be less than 0.", nameof(touchpointSize));
      }
      if (heightAboveRaft < 0.0)
      {
        throw new ArgumentException($"'{nameof(heightAboveRaft)}' cannot be less than 0.", nameof(heightAboveRaft));
      }
      // The raft type is checked only after the numbers; any enum value outside these three, such
      // as a cast integer, throws, and e.g. MiniRaft becomes "MINI_RAFTS".
      RaftType = raftType switch
      {
        Infrastructure.Printing.RaftType.None => "NONE",
        Infrastructure.Printing.RaftType.FullRaft => "FULL_RAFT",
        Infrastructure.Printing.RaftType.MiniRaft => "MINI_RAFTS",
        _ => throw new ArgumentException("Unsupported raft type", nameof(raftType)),
      };
      RaftLabel = raftLabel;
      BreakawaySupports = breakawaySupports;
      Density = density;
      TouchpointSize = touchpointSize;
      InternalSupports = internalSupports;
      HeightAboveRaft = heightAboveRaft;
    }
  }
}
