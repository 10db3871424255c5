/*
 * Protobuf enum reporting the state of a job.
 */
using Google.Protobuf.Reflection;

namespace LanlaZa.MiraVia.Api.Protocol.V1;

public enum JobStatus
{
    /// <summary>
    /// Zero is the protobuf default, so an unset status reads as NotImplemented.
    /// </summary>
    [OriginalName("NotImplemented")]
    NotImplemented = 0,
    [OriginalName("JobReceivedSuccessfully")]
    JobReceivedSuccessfully = 1,
    [OriginalName("JobInProgress")]
    JobInProgress = 2,
    [OriginalName("JobFinishedSuccessfully")]
    JobFinishedSuccessfully = 3,
    [OriginalName("JobFailed")]
    JobFailed = 4,
    [OriginalName("JobCancelled")]
    JobCancelled = 5,
    /// <summary>
    /// JobInQueue has the highest number, 6, so comparing statuses numerically says nothing about
    /// order.
    /// </summary>
    [OriginalName("JobInQueue")]
    JobInQueue = 6,
}
