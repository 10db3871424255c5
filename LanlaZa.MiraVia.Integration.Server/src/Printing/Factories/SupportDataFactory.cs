/*
 * Builds support data by handing its arguments, in the same order, to the SupportData constructor,
 * which rejects negative sizes and unknown raft types and converts the raft type to text.
 */
using LanlaZa.MiraVia.Integration.Infrastructure.Printing;
using LanlaZa.MiraVia.Integration.Infrastructure.Printing.Factories;

namespace LanlaZa.MiraVia.Integration.Server.Printing.Factories
{
  internal class SupportDataFactory : ISupportDataFactory
  {
    public ISupportData CreateSupportData(RaftType raftType,
                                          bool raftLabel,
                                          double heightAboveRaft,
                                          bool breakawaySupports,
                                          double density,
                                          double touchpointSize,
                                          bool internalSupports)
    {
      // Several double parameters sit side by side, so swapping two of them would still compile.
      return new SupportData(raftType, raftLabel, heightAboveRaft, breakawaySupports, density, touchpointSize, internalSupports);
    }
  }
}
