/*
 * Checks whether a host answers an ICMP echo within the timeout in milliseconds, which defaults to
 * 100. It returns true only on Success. Other statuses return false, ping and socket errors are
 * logged and return false, and any other exception propagates.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
	[DYMOServiceExport(typeof(IPingService))]
	public sealed class PingService : IPingService, IDYMOService
	{
		public async Task<bool> SendPingAsync(string hostNameOrAddress, int timeout = 100)
		{
			try
			{
				using (var pinger = new Ping())
				{
					var reply = await pinger.SendPingAsync(hostNameOrAddress, timeout);
					return reply.Status == IPStatus.Success;
				}
			}
			catch (Exception error) when (error is PingException || error is SocketException)
			{
				DYMOLog.Error(error);
				return false;
			}
		}
	}
}
