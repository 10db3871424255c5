/*
 * Answers a gRPC query for the protocol major versions this server supports, returning a fixed
 * list built from the version-1 enum constant.
 */
using Grpc.Core;
using LanlaZa.MiraVia.Api.Protocol;
using LanlaZa.MiraVia.Api.Protocol.V1;

namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Server;

public class MiraViaMajorVersionCheckGrpcServer : MiraViaMajorVersionCheck.MiraViaMajorVersionCheckBase
{
    /// <summary>
    /// Lists every protocol major version this server answers. Currently only 1, matching
    /// MajorVersionV1.Value.
    /// </summary>
    public override Task<GetSupportedMajorVersionsResponse> GetSupportedMajorVersions(GetSupportedMajorVersionsRequest request, ServerCallContext context)
    {
        // The repeated field has no setter, so this collection initializer adds the value to it.
        var supportedMajorVersions = new GetSupportedMajorVersionsResponse
        {
            ServerSupportedMajorVersions =
            {
                (int)MajorVersionV1.Value,
            }
        };

        // No asynchronous work happens, so the response is returned as an already completed task.
        return Task.FromResult(supportedMajorVersions);
    }
}
