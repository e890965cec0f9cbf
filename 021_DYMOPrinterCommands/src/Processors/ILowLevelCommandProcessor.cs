/*
 * Raw byte channel: writes can be chunked with progress, reads fill a buffer and return the byte
 * count, and the channel is disposable.
 */
using System;

namespace DYMO.PrinterCommands.Processors
{
    public interface ILowLevelCommandProcessor : IDisposable
    {
        void WriteData(byte[] buffer, int? chunkSize = null, TimeSpan? timeout = null, IProgress<double> progress = null);
        int ReadData(byte[] buffer, TimeSpan? timeout = null);
        void TakeLock();
    }
}
