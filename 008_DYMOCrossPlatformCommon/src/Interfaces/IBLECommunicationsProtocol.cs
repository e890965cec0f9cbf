/*
 * A contract for a BLE link: open and close, an async open check, and async reads and writes
 * addressed to a channel.
 */
using System.Threading.Tasks;

namespace DYMO.CrossPlatform.Common.Interfaces
{
    public interface IBLECommunicationsProtocol
    {
        void Open();
        void Close();

        Task<bool> CheckCanOpen();
        Task<int> Read(byte[] inBytes, int byteCount, EChannels channel);
        Task Write(byte[] requestBytes, int byteCount, EChannels channel);
    }
}
