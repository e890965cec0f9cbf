/*
 * Open takes a connection string and runs asynchronously; Read returns an int and Write sends
 * bytes, each given a byte count and an EChannels channel.
 */
using System.Threading.Tasks;

namespace DYMO.CrossPlatform.Common.Interfaces
{
	public interface ICommunicationsProtocol
	{
		Task Open( string connectionString );
		void Close();
		int Read( byte[] inBytes, int byteCount, EChannels channel );
		void Write( byte[] outBytes, int byteCount, EChannels channel );
	}
}
