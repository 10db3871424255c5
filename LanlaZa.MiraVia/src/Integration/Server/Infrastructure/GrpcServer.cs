/*
 * Serves the MiraVia integration gRPC service and hands job work to a JobManager. Connect reports
 * protocol version 1 with the manager's machine IDs, and GetNeededData forwards its request.
 * StartJob reads the whole client stream, merging JobData chunks that share a key, then starts the
 * jobs and streams back one job ID per key. GetJobStatuses streams updates through a static
 * JobManager method.
 */
using Grpc.Core;
using LanlaZa.MiraVia.Api.Protocol.V1;
using System.Threading.Tasks;
using PriraVia.CommonCAD;
using System.Collections.Generic;

namespace LanlaZa.MiraVia.Integration.Server.Infrastructure
{
    /// <summary>
    /// Server that exposes methods to communicate with LanlaZa.MiraVia.
    /// </summary>
    public class GrpcServer : MiraViaIntegration.MiraViaIntegrationBase
    {
        private readonly JobManager _jobManager;
        private readonly CommonCADLog _logger;

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="jobManager">An instance of <see cref="JobManager"/></param> to use.
        /// <param name="logger">An instance of <see cref="CommonCADLog"/></param> to log the infos.
        public GrpcServer(JobManager jobManager, CommonCADLog logger)
        {
            _jobManager = jobManager;
            // A null logger fails at construction with ArgumentNullException, so the catch block
            // in StartJob can always log.
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <inheritdoc />
        public override Task<ConnectResponse> Connect(ConnectRequest request, ServerCallContext context)
        {
            // MachineIds is a read-only repeated field, so the collection initializer adds the
            // manager's IDs to it instead of assigning a new list.
            return Task.FromResult(new ConnectResponse
            {
                ServerProtocolVersion = 1,
                MachineIds = { _jobManager.MachineIds }
            });
        }
        /// <inheritdoc />
        public override async Task<GetNeededDataResponse> GetNeededData(
            GetNeededDataRequest request,
            ServerCallContext context)
        {
            return await _jobManager.GetNeededData(request);
        }

        /// <inheritdoc />
        public override async Task StartJob(
            IAsyncStreamReader<StartJobRequest> requestStream,
            IServerStreamWriter<StartJobResponse> responseStream,
            ServerCallContext context)
        {

            // Keyed by each request's Key. Messages with keys A, B, A give two entries: B's
            // JobData, and A's first JobData with the second merged into it.
            var accumulatedData = new Dictionary<string, JobData>();
            try
            {
                while (await requestStream.MoveNext())
                {
                    if (accumulatedData.TryGetValue(requestStream.Current.Key, out var jobData))
                    {
                        jobData.MergeFrom(requestStream.Current.JobData);
                    }
                    else
                    {
                        // The first JobData for a key is stored as received, and later chunks for
                        // that key are merged into this same object.
                        accumulatedData.Add(requestStream.Current.Key, requestStream.Current.JobData);
                    }
                }
            }
            catch (Exception e)
            {
                _logger.WriteLog("Job error: " + e.ToString());
                throw;
            }
            // Reached only when the stream was read to its end; a failed read fails the call, so
            // no partial job is started.
            var result = _jobManager.StartJob(accumulatedData);
            // Responses are written one at a time, each awaited before the next, since a gRPC
            // server stream writer takes only one pending write.
            foreach (var (key, jobId) in result)
            {
                await responseStream.WriteAsync(new StartJobResponse()
                {
                    JobId = jobId,
                    Key = key
                });
            }

        }
        /// <inheritdoc />
        public override async Task GetJobStatuses(
            JobStatusRequest request,
            IServerStreamWriter<JobStatusResponse> responseStream,
            ServerCallContext context)
        {
            // Goes through a static JobManager method, not the _jobManager instance held by this
            // server.
            await JobManager.SendJobStatusUpdatesForJob(responseStream);
        }

    }
}
