/*
 * Answers UDP discovery requests so clients can find the gRPC endpoint. Start binds a socket on
 * the discovery port and loops until cancellation, waiting for one datagram on each pass. A packet
 * that parses as a ComponentDiscoveryRequest gets a reply with this machine's host name and gRPC
 * port, sent back to the address it came from.
 */
using System.Net;
using System.Net.Sockets;
using Google.Protobuf;
using LanlaZa.MiraVia.Api.Protocol;

namespace LanlaZa.MiraVia.Integration.Server.Infrastructure
{
	public class PartnerComponentDiscoveryServer
	{
		private const int PartnerDiscoveryMulticastPort = (int)NetworkDiscoveryPort.Value;

		public Task Start(int grpcCommunicationPort, CancellationToken cancellationToken)
		{
			// Returns at once; the receive loop runs on the thread pool, and the returned task
			// completes once cancellation has ended the loop.
			return Task.Run(async () =>
			{
				// Closed when the loop ends, so a server started again can bind the port.
				using var udpClient = new UdpClient
				{
					ExclusiveAddressUse = false,
					EnableBroadcast = true,
					MulticastLoopback = false
				};
				udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.IpTimeToLive, true);

				udpClient.Client.Bind(new IPEndPoint(IPAddress.Any, PartnerDiscoveryMulticastPort));
				udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.IpTimeToLive, true);

				while (!cancellationToken.IsCancellationRequested)
				{
					await StartReceivingMessages(udpClient, grpcCommunicationPort, cancellationToken);
				}
			});
		}

		private async Task StartReceivingMessages(UdpClient udpClient, int grpcCommunicationPort, CancellationToken cancellationToken)
		{
			var receivingTask = udpClient.ReceiveAsync();
			// Waiting on an infinite delay tied to the token lets cancellation end the wait.
			// WhenAny returns the cancelled delay instead of throwing, and the pending receive is
			// left behind.
			var completedTask = await Task.WhenAny(receivingTask, Task.Delay(Timeout.Infinite, cancellationToken));
			if (completedTask != receivingTask)
			{
				return;
			}

			var receiveResult = await receivingTask;
			var remote = receiveResult.RemoteEndPoint;
			try
			{
				// The parsed request is thrown away; parsing only serves to reject datagrams that
				// are not valid requests, and those get no reply.
				ComponentDiscoveryRequest.Parser.ParseFrom(receiveResult.Buffer);
			}
			catch (InvalidProtocolBufferException ex)
			{
				await Console.Error.WriteLineAsync($"Invalid UDP packet:");
				await Console.Error.WriteLineAsync(ex.ToString());

				return;
			}

			var contents = new ComponentDiscoveryResponse
			{
				Port = grpcCommunicationPort,
				Host = Dns.GetHostName()
			}.ToByteArray();

			await udpClient.SendAsync(contents, contents.Length, remote);
		}
	}
}
