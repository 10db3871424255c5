/*
 * Read-only support generation parameters; the raft kind is a string here, unlike the RaftType
 * enum the factory accepts.
 */
namespace LanlaZa.MiraVia.Integration.Infrastructure.Printing;

public interface ISupportData
{
    string RaftType { get; }
    bool RaftLabel { get; }
    bool BreakawaySupports { get; }
    double Density { get; }
    double TouchpointSize { get; }
    bool InternalSupports { get; }
    double HeightAboveRaft { get; }
}
