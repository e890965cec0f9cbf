/*
 * Service that pings a host name or address asynchronously and reports success, with the timeout
 * defaulting to 100.
 */
using System.Threading.Tasks;

namespace DYMO.CrossPlatform.Common.Interfaces
{
	public interface IPingService : IDYMOService
	{
		Task<bool> SendPingAsync( string hostNameOrAddress, int timeout = 100 );
	}
}
