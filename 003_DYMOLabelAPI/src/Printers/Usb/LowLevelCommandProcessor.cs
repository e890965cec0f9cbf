using DYMO.PrinterCommands;
using DYMO.PrinterCommands.Processors;
using System;
using System.Threading;

namespace DYMO.LabelAPI.Printers.Usb
{
    /// <summary>
    /// Provides a means to interface with the LabelWriter Printer via low level device driver they are associated with.
    /// </summary>
    internal class LowLevelCommandProcessor : ILowLevelCommandProcessor, IDisposable
    {
        /// <summary>
        /// The semaphore is static, so only one LowLevelCommandProcessor can exist at a time across
        /// all printers. Each instance holds it from construction to Dispose, and Dispose must
        /// always run, which the using blocks make sure of.
        /// </summary>
        private static readonly SemaphoreSlim Semaphore = new SemaphoreSlim(1, 1);

        private readonly IPrinterSynchronizer _printerSynchronizer;
        private IPrinterDeviceLock _printerLock;
        private readonly IUsbPrintDevice _device;

        /// <summary>
        /// The ctor throws exception if the printer device it is associated with can't be created.
        /// </summary>
        /// <param name="printerDeviceHelper"></param>
        public LowLevelCommandProcessor(IUsbPrinterDeviceHelper printerDeviceHelper)
        {
            // Be noted: we are just passing through the writes and reads,
            // being cautious with this SemaphoreSlim lock, to ensure the
            // thread calling this is the one that handles the full write
            // and returns the bytes read;
            Semaphore.Wait();
            // If creation fails, the semaphore is released here because Dispose will never run for
            // an object whose constructor threw.
            try
            {
                _printerSynchronizer = printerDeviceHelper.CreatePrinterSynchronizer();
                _device = printerDeviceHelper.CreateUsbPrintDevice();
            }
            catch
            {
                Semaphore.Release();
                _printerSynchronizer?.Dispose();
                _device?.Dispose();
                throw;
            }
        }

        /// <summary>
        /// If the device is null, the write does nothing and the read returns 0 bytes.
        /// </summary>
        public void WriteData(
            byte[] buffer,
            int? chunkSize = null,
            TimeSpan? timeout = null,
            IProgress<double> progress = null)
            => _device?.WriteData(buffer, chunkSize, timeout, progress);

        public int ReadData(
            byte[] buffer,
            TimeSpan? timeout = null)
            => _device?.ReadData(buffer, timeout) ?? 0;

        public void TakeLock()
        {
            if (_device == null)
                return;
            // The lock is taken at most once per instance and is released in Dispose.
            if (_printerLock != null)
                return;
            switch (_device.ProductId)
            {
                case PID.LabelWriter450:
                case PID.LabelWriter450Turbo:
                case PID.LabelWriter450DuoLabel:
                case PID.LabelWriter450Pinpoint:
                    _printerLock = new PrinterDeviceLock<Lw550PrinterStatus>(_device, true);
                    break;
                case PID.LabelManager420P:
                    _printerLock = new PrinterDeviceLock<Lm640PrinterStatus>(_device, true);
                    break;
                // A product ID not listed here cannot be locked and throws NotSupportedException.
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// The lock is disposed before the device it wraps. The semaphore is released last, so the
        /// next instance cannot start until both are closed.
        /// </summary>
        public void Dispose()
        {
            // should never be null, but there could have been an exception thrown on creation,
            // so the members are checked before they are disposed.
            _printerLock?.Dispose();
            _device?.Dispose();
            _printerSynchronizer?.Dispose();
            Semaphore.Release();
            GC.SuppressFinalize(this);
        }
    }
}
