/*
 * Raft choices for support data: full, mini or none, with explicit numeric values.
 */
namespace LanlaZa.MiraVia.Integration.Infrastructure.Printing;

public enum RaftType
{
    FullRaft = 0,
    MiniRaft = 1,
    None = 2
}
