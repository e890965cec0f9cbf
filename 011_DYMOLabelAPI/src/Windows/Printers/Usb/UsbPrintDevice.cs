/*
 * Talks to a USB printer interface through two overlapped Win32 file handles on the same device
 * path, one for writing and one for reading. Writes are split into chunks, and each chunk or read
 * is issued as overlapped I/O against its own manual-reset event, then waited on with a timeout.
 * On timeout the operation is cancelled and its completion awaited before the exception is thrown.
 * Both handles are opened in the constructor and closed by Dispose.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Threading;
using DYMO.CrossPlatform.Common;
using Windows.Win32;
using Windows.Win32.Storage.FileSystem;

namespace DYMO.LabelAPI.Windows.Printers.Usb
{
    public class UsbPrintDevice : DYMO.LabelAPI.Printers.Usb.IUsbPrintDevice
    {
        private const int BufferChunkSize = 4096;
        private readonly Microsoft.Win32.SafeHandles.SafeFileHandle _writeHandle;
        private readonly Microsoft.Win32.SafeHandles.SafeFileHandle _readHandle;

        public UsbPrintDevice(string devicePath, PrinterCommands.PID productId, PrinterCommands.VID vendorId)
        {
            ProductId = productId;
            VendorId = vendorId;

            // The write handle turns off system buffering and the read handle hints sequential
            // access; both are overlapped and share read and write access with other openers.
            _writeHandle = PInvoke.CreateFile(
                devicePath,
                0x40000000u /*GENERIC_WRITE*/,
                FILE_SHARE_MODE.FILE_SHARE_READ | FILE_SHARE_MODE.FILE_SHARE_WRITE,
                null,
                FILE_CREATION_DISPOSITION.OPEN_EXISTING,
                FILE_FLAGS_AND_ATTRIBUTES.FILE_FLAG_OVERLAPPED | FILE_FLAGS_AND_ATTRIBUTES.FILE_FLAG_NO_BUFFERING,
                null);

            _readHandle = PInvoke.CreateFile(
                devicePath,
                0x80000000u /*GENERIC_READ*/,
                FILE_SHARE_MODE.FILE_SHARE_READ | FILE_SHARE_MODE.FILE_SHARE_WRITE,
                null,
                FILE_CREATION_DISPOSITION.OPEN_EXISTING,
                FILE_FLAGS_AND_ATTRIBUTES.FILE_FLAG_OVERLAPPED | FILE_FLAGS_AND_ATTRIBUTES.FILE_FLAG_SEQUENTIAL_SCAN,
                null);

            // The skip-on-success completion mode is set on each handle, and if either call fails
            // the constructor throws with the Win32 error wrapped.
            if (!PInvoke.SetFileCompletionNotificationModes(_writeHandle, 2 /*FILE_SKIP_COMPLETION_PORT_ON_SUCCESS*/))
            {
                throw new DYMOPrinterException(
                    "Error by init UsbPrintDevice",
                    new Win32Exception(Marshal.GetLastWin32Error()));
            }

            if (!PInvoke.SetFileCompletionNotificationModes(_readHandle, 2 /*FILE_SKIP_COMPLETION_PORT_ON_SUCCESS*/))
            {
                throw new DYMOPrinterException(
                    "Error by init UsbPrintDevice",
                    new Win32Exception(Marshal.GetLastWin32Error()));
            }
        }

        public PrinterCommands.PID ProductId { get; }

        public PrinterCommands.VID VendorId { get; }

        /// <summary>
        /// Used when a caller passes no timeout; it bounds each chunk separately, not the whole
        /// buffer.
        /// </summary>
        private readonly TimeSpan _defaultWriteTimeout = TimeSpan.FromSeconds(3);

        public void WriteData(byte[] buffer, int? chunkSize = null, TimeSpan? timeout = null, IProgress<double> progress = null)
        {
            // Defaults are 3 seconds per chunk and 4096-byte chunks. Writing fewer bytes than the
            // full length is an error, while an empty buffer writes nothing and returns normally.
            var bufferBytesWritten = WriteData(buffer, 0, buffer.Length, timeout ?? _defaultWriteTimeout, chunkSize ?? BufferChunkSize, progress);
            if (bufferBytesWritten != buffer.Length)
            {
                throw new DYMOPrinterException($"could not write {buffer.Length} bytes; only {bufferBytesWritten} bytes were written");
            }
        }

        /// <summary>
        /// Writes buffer[offset..offset+length) chunk by chunk and returns the bytes written; an
        /// out-of-range or empty request returns 0 without touching the device.
        /// </summary>
        private int WriteData(byte[] buffer, int offset, int length, TimeSpan timeout, int chunkSize = BufferChunkSize, IProgress<double> progress = null)
        {
            if (offset >= buffer.Length || length + offset > buffer.Length)
            {
                return 0;
            }

            if (buffer.Length == 0 || length == 0)
            {
                return 0;
            }

            int bytesWritten = 0;

            while (bytesWritten < length)
            {
                // Progress is reported as a percentage before each chunk, so 10000 bytes in
                // 4096-byte chunks report 0, 40.96 and 81.92, never 100.
                progress?.Report(bytesWritten / (double)length * 100.0);

                // The last chunk is the remainder: for 10000 bytes the chunks are 4096, 4096 and
                // 1808.
                int chunk = Math.Min(length - bytesWritten, chunkSize);
                bytesWritten += WriteBytesChunk(buffer, offset + bytesWritten, chunk, timeout);
            }

            return bytesWritten;
        }

        [SuppressMessage("Style", "DYMOV002:No name codestyle violation", Justification = "windows style naming for native methods.")]
        private unsafe int WriteBytesChunk(byte[] buffer, int offset, int length, TimeSpan timeout)
        {
            using (var waitHandle = new ManualResetEvent(false))
            {
                var hasHandle = false;
                var m_ProbesSafeWH = waitHandle.SafeWaitHandle;

                try
                {
                    // The AddRef keeps the event's native handle valid while the system may still
                    // signal it; finally releases it only if the AddRef succeeded.
                    m_ProbesSafeWH.DangerousAddRef(ref hasHandle);

                    var eventHandle = m_ProbesSafeWH.DangerousGetHandle();

                    // The system signals this event when the pending write completes, and WaitOne
                    // below waits on it.
                    var nativeOverlapped = new System.Threading.NativeOverlapped
                    {
                        EventHandle = eventHandle,
                    };

                    Span<byte> bounded = buffer.AsSpan(offset, length);
                    // The chunk stays pinned through the wait and the cancel path, because a
                    // pending write still uses this memory.
                    fixed (byte* pointer = bounded)
                    {
                        uint dwWritten;
                        // True means the write finished synchronously and dwWritten is final.
                        if (PInvoke.WriteFile(_writeHandle, bounded, &dwWritten, &nativeOverlapped))
                        {
                            return (int)dwWritten;
                        }

                        var lastError = Marshal.GetLastWin32Error();
                        // Only ERROR_IO_PENDING means the write was queued; any other error fails
                        // at once.
                        if (lastError != 997) //ERROR_IO_PENDING
                        {
                            throw new DYMOPrinterException("Unable to write data to UsbPrint device");
                        }

                        if (waitHandle.WaitOne(timeout))
                        {
                            // The event is already signaled, so the result is fetched without
                            // waiting.
                            if (!PInvoke.GetOverlappedResult(_writeHandle, in nativeOverlapped, out var dwWritten2, false))
                            {
                                throw new DYMOPrinterException("Unable to write data to UsbPrint device, GetOverlappedResult failed");
                            }

                            return (int)dwWritten2;
                        }

                        // After a timeout the pending write is cancelled and its completion awaited
                        // before the buffer is unpinned and the event released. A CancelIo failure
                        // is only logged, and the timeout exception is still thrown.
                        if (!PInvoke.CancelIo(_writeHandle))
                        {
                            DYMOLog.Info($"UsbPrintDevice::WriteBytes): CancelIo failed: {Marshal.GetLastWin32Error()}");
                        }

                        PInvoke.GetOverlappedResult(_writeHandle, in nativeOverlapped, out _, true);

                        throw new DYMOPrinterException("Unable to write data to UsbPrint device");
                    }
                }
                finally
                {
                    if (hasHandle)
                    {
                        m_ProbesSafeWH.DangerousRelease();
                    }
                }
            }
        }

        private readonly TimeSpan _defaultReadTimeout = TimeSpan.FromSeconds(3);

        public int ReadData(byte[] buffer, TimeSpan? timeout = null)
        {
            return ReadData(buffer, timeout ?? _defaultReadTimeout);
        }

        [SuppressMessage("Style", "DYMOV002:No name codestyle violation", Justification = "windows style naming for native methods.")]
        private unsafe int ReadData(byte[] buffer, TimeSpan timeout)
        {
            using (var waitHandle = new ManualResetEvent(false))
            {
                var hasHandle = false;
                var m_ProbesSafeWH = waitHandle.SafeWaitHandle;

                try
                {
                    m_ProbesSafeWH.DangerousAddRef(ref hasHandle);

                    var eventHandle = m_ProbesSafeWH.DangerousGetHandle();

                    var nativeOverlapped = new System.Threading.NativeOverlapped
                    {
                        EventHandle = eventHandle,
                    };

                    // The entire buffer stays pinned until the read has completed or been
                    // cancelled and drained.
                    fixed (byte* pointer = buffer)
                    {
                        uint dwRead;
                        if (PInvoke.ReadFile(_readHandle, new Span<byte>(buffer), &dwRead, &nativeOverlapped))
                        {
                            return (int)dwRead;
                        }

                        var lastError = Marshal.GetLastWin32Error();
                        if (lastError != 997) //ERROR_IO_PENDING
                        {
                            throw new DYMOPrinterException("Unable to read data from UsbPrint device");
                        }

                        if (waitHandle.WaitOne(timeout))
                        {
                            if (!PInvoke.GetOverlappedResult(_readHandle, in nativeOverlapped, out var dwRead2, false))
                            {
                                throw new DYMOPrinterException("Unable to read data from UsbPrint device, GetOverlappedResult failed");
                            }

                            return (int)dwRead2;
                        }

                        if (!PInvoke.CancelIo(_readHandle))
                        {
                            DYMOLog.Info($"UsbPrintDevice::WriteBytes): CancelIo failed: {Marshal.GetLastWin32Error()}");
                        }

                        // Waiting for the cancelled read to finish keeps the device from filling
                        // the buffer or signaling the event after they are released.
                        PInvoke.GetOverlappedResult(_readHandle, in nativeOverlapped, out _, true);

                        throw new DYMOPrinterException("Unable to read data from UsbPrint device, timeout");
                    }
                }
                finally
                {
                    if (hasHandle)
                    {
                        m_ProbesSafeWH.DangerousRelease();
                    }
                }
            }
        }

        public void Dispose()
        {
            // Closes the write and read handles opened by the constructor.
            _writeHandle?.Dispose();
            _readHandle?.Dispose();

            GC.SuppressFinalize(this);
        }
    }
}
