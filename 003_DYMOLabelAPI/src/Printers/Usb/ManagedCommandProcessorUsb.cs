/*
 * Runs printer commands over USB on a background thread, opening a fresh low-level connection for
 * each command. ProcessCommand waits on the optional throttler, takes the control-command or raw
 * path, times the exchange and wraps the response bytes in a command result. Every low-level
 * connection holds a process-wide semaphore from creation until disposal, so the using blocks
 * serialize device access across all instances. Printer errors are logged and turned into an empty
 * response rather than thrown.
 */
using DYMO.CrossPlatform.Common;
using DYMO.PrinterCommands;
using DYMO.PrinterCommands.Processors;
using DYMO.PrinterCommands.Throttlers;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace DYMO.LabelAPI.Printers.Usb
{
    /// <summary>
    /// Command processor for executing commands against a printer.
    /// </summary>
    internal class ManagedCommandProcessorUsb : CommandProcessor, ILowLevelCommandProcessorProvider
    {
        /// <summary>
        /// Supplies the synchronizer and USB device that each LowLevelCommandProcessor creates.
        /// </summary>
        private readonly IUsbPrinterDeviceHelper _usbPrinterDeviceHelper;
        /// <summary>
        /// May be null, which disables throttling.
        /// </summary>
        private readonly CommandThrottler _commandThrottler;

        public ManagedCommandProcessorUsb(IUsbPrinterDeviceHelper usbPrinterDeviceHelper, CommandThrottler commandThrottler)
        {
            _usbPrinterDeviceHelper = usbPrinterDeviceHelper;
            _commandThrottler = commandThrottler;
        }

        public override async Task<ICommandResult<TResult>> ProcessCommand<TResult>(BaseCommand<TResult> command)
        {
            // Throttle the command if necessary
            if (_commandThrottler != null)
            {
                await _commandThrottler.Wait(command);
            }

            try
            {
                // Blocking USB reads and writes run on a thread-pool thread rather than the
                // caller's thread.
                return await Task.Run(() =>
                {
                    var sw = new Stopwatch();
                    sw.Start();

                    // Raw commands read this many bytes. Control commands compute their own
                    // length, but this value still decides below whether a result is parsed.
                    var expectedResponseLen = command.GetResponseLength();
                    byte[] responseBytes;

                    // Send the command
                    if (command is ControlCommand<TResult> controlCommand)
                    {
                        responseBytes = SendControlCommand(controlCommand);
                    }
                    else
                    {
                        var payload = command.GetRequestBytes();
                        responseBytes = SendRawCommand(payload, expectedResponseLen, command.RequiresLock);
                    }

                    sw.Stop();
                    // Stays empty unless a response was both expected and received. A failed
                    // exchange, which yields an empty byte array, still gets RTT and RawResponse
                    // set.
                    ICommandResult<TResult> result = EmptyCommandResult<TResult>.New();
                    if (expectedResponseLen > 0 && responseBytes.Length > 0)
                    {
                        result = command.GetResult(responseBytes);
                    }
                    result.RTT = sw.Elapsed;
                    result.RawResponse = responseBytes;
                    return result;
                });
            }
            finally
            {
                // Runs whether the send succeeded or threw, but not when the throttler wait itself
                // threw, since that wait is outside the try.
                _commandThrottler?.FinishCommand(command);
            }
        }

        /// <summary>
        /// Sends a control command and reads its reply. The result is an empty array when no
        /// connection could be opened, when the command expects no response, or when a printer
        /// exception was logged. The lock is taken before the write when the command requires it.
        /// </summary>
        private byte[] SendControlCommand<TResult>(ControlCommand<TResult> controlCommand)
        {
            try
            {
                using (var lowLevelCommandProcessor = CreateLowLevelCommandProcessor())
                {
                    if (lowLevelCommandProcessor == null)
                        return Array.Empty<byte>();
                    if (controlCommand.RequiresLock)
                        lowLevelCommandProcessor.TakeLock();
                    var request = controlCommand.GetRequestBytes();
                    lowLevelCommandProcessor.WriteData(
                        request,
                        timeout: null,
                        progress: null);

                    var responseLength = controlCommand.HasResponse
                        ? controlCommand.GetResponseLength()
                        : 0;
                    if (responseLength == 0)
                        return Array.Empty<byte>();
                    if (controlCommand.AutoDetermineResponseLength)
                        throw new NotImplementedException();

                    var responseBytes = new byte[responseLength];
                    lowLevelCommandProcessor.ReadData(
                        responseBytes,
                        timeout: null);

                    return responseBytes;
                }
            }
            catch (DYMOPrinterException ex)
            {
                DYMOLog.Error(ex);
            }
            catch (DYMOPrinterCommandException ex)
            {
                DYMOLog.Error(ex);
            }
            return Array.Empty<byte>();
        }

        /// <summary>
        /// Follows the control path, with the payload and read length supplied by the caller; a
        /// response length of zero or less skips the read.
        /// </summary>
        private byte[] SendRawCommand(byte[] payload, int responseLen, bool lockPrinter)
        {
            try
            {
                using (var lowLevelCommandProcessor = CreateLowLevelCommandProcessor())
                {
                    if (lowLevelCommandProcessor == null)
                        return Array.Empty<byte>();
                    if (lockPrinter)
                        lowLevelCommandProcessor.TakeLock();
                    lowLevelCommandProcessor.WriteData(
                        payload,
                        timeout: null,
                        progress: null);

                    if (responseLen <= 0)
                        return Array.Empty<byte>();
                    // The buffer is sized exactly to the expected length and filled in place; the
                    // count ReadData returns is not used.
                    var responseBytes = new byte[responseLen];
                    lowLevelCommandProcessor.ReadData(
                        responseBytes,
                        timeout: null);
                    return responseBytes;
                }
            }
            catch (DYMOPrinterException ex)
            {
                DYMOLog.Error(ex);
            }
            catch (DYMOPrinterCommandException ex)
            {
                DYMOLog.Error(ex);
            }
            return Array.Empty<byte>();
        }

        /// <summary>
        /// Returns an ILowLevelCommandProcessor than can be used by Clients regardless of the type of transport they are using, serial, usb, etc.
        /// </summary>
        /// <returns></returns>
        public ILowLevelCommandProcessor CreateLowLevelCommandProcessor()
        {
            try
            {
                // Construction blocks on the shared semaphore until every other open low-level
                // processor has been disposed.
                return new LowLevelCommandProcessor(_usbPrinterDeviceHelper);
            }
            catch (DYMOPrinterCommandException)
            {
                // The exception is swallowed: callers use the result inside a using statement
                // and treat null as an empty result.
            }
            return null;
        }
    }
}
