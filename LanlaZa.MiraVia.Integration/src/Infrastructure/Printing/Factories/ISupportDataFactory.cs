/*
 * Contract for building support data; the raft arrives as a RaftType, while ISupportData exposes
 * it as a string.
 */
namespace LanlaZa.MiraVia.Integration.Infrastructure.Printing.Factories;

public interface ISupportDataFactory
{
    ISupportData CreateSupportData(RaftType raftType, bool raftLabel, double heightAboveRaft, bool breakawaySupports, double density,
        double touchpointSize, bool internalSupports);
}
