/*
 * Pushes a firmware image to the printer over a raw channel instead of the usual request and reply
 * path. SendCommand needs a processor that implements ILowLevelCommandProcessorProvider; otherwise
 * it returns an empty result without sending anything. The sequence is: a header announcing the
 * full image length, then the first 128 bytes, then a 3-byte Esc r reply with status 0. The rest
 * of the image follows in 1024-byte chunks and needs a second such reply. A timed wait then
 * reports progress up to 110.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using DYMO.PrinterCommands.Processors;

namespace DYMO.PrinterCommands.Commands.UpdateProtocol
{
    public class SecureFwUpdateCommand : UpdateCommand<NoResult>
    {
        public static SecureFwUpdateCommand GetWriteCommand(byte[] firmware)
        {
            return new SecureFwUpdateCommand(firmware);
        }

        /// <summary>
        /// The progress scale runs below zero, from -20 to -2, during the handshake. Values from 0
        /// to 100 come from the device's transfer, and values above 100 cover the wait after the
        /// transfer.
        /// </summary>
        private const double ProgressStartValue = -20;
        private const double ProgressValueAfterInitialDelay = -19;
        private const double ProgressValueAfterSendSecureHeader = -18;
        private const double ProgressValueAfterGetResponseForSecureHeader = -2;
        private const double ProgressValueAfterSendFirmware = 100;
        /// <summary>
        /// The wait loop runs i from 0 to 17, reporting 100, 100.5 … 108.5 at 500 ms apart, so it
        /// waits about 9 s before the final 110.
        /// </summary>
        private const double ProgressValueStepForWaitPrinterRebootAfterFirmwareInstalled = 0.5;
        private const double ProgressFinishValue = 110;
        private const int StartValueForWaitOnPrinterRebootAfterFirmwareInstalled = 0;
        private const int FinishValueForWaitOnPrinterRebootAfterFirmwareInstalled = 18;
                
        /// <summary>
        /// Written into the header low byte first, as 00 F1.
        /// </summary>
        private const ushort PBBObjectId = 0xF100;
        private const byte Protocol_Esc = 0x1B;
        private const byte Protocol_r = 0x72;

        /// <summary>
        /// Both replies must be exactly 3 bytes: Esc, 'r', then a status byte, where 0 means
        /// success.
        /// </summary>
        private const int Esc_r_default_size = 3;
        private const int Esc_r_OK = 0;

        private const int WriteChunkSize = 1024;

        /// <summary>
        /// The first 128 bytes of the image are sent on their own as the secure header. An image
        /// shorter than 128 bytes makes the ArraySegment constructor throw ArgumentException.
        /// </summary>
        private const int SecureHeaderSize = 128;
        private const int SecureHeaderOffset = 0; /*0 offset inside firmware file*/

        private readonly TimeSpan _initialDelay = TimeSpan.FromSeconds(0.5);
        private readonly TimeSpan _delayAfterSendCommandHeader = TimeSpan.FromMilliseconds(500);
        private readonly TimeSpan _secureHeaderResponseReadTimeout = TimeSpan.FromSeconds(15);
        private readonly TimeSpan _firmwareTransferResponseReadTimeout = TimeSpan.FromSeconds(15);
        private readonly TimeSpan _delayValueForOneStepForWaitPrinterRebootAfterFirmwareInstalled = TimeSpan.FromMilliseconds(500);

        private readonly int _payloadSize;
        private readonly byte[] _firmware;
        
        private SecureFwUpdateCommand(byte[] firmware)
        {
            _firmware = firmware;
            // The payload size counts the whole image, including the secure header. Any image
            // above 251 bytes pushes the frame length past 255, so the header's length byte
            // becomes 0.
            _payloadSize = _firmware.Length;
        }

        public override bool RequiresLock => false;
        public override CommandDirection CommandDirection => CommandDirection.Write;

        public override ushort ObjectId => PBBObjectId;

        public override int GetResponseLength()
        {
            return 0;
        }

        /// <summary>
        /// Optional; every report uses ?. so a null Progress only silences updates.
        /// </summary>
        public IProgress<double> Progress { get; set; }

        public override async Task<ICommandResult<NoResult>> SendCommand(CommandProcessor processor)
        {
            if (!(processor is ILowLevelCommandProcessorProvider tmp))
            {
                return EmptyCommandResult<NoResult>.New();
            }

            // A null channel is treated like an unsupported processor: nothing is sent.
            var device = tmp.CreateLowLevelCommandProcessor();
            if (device == null)
            {
                return EmptyCommandResult<NoResult>.New();
            }

            // Disposes the channel even when a bad reply throws DYMOPrinterCommandException.
            using (device)
            {
                Progress?.Report(ProgressStartValue);
                await Task.Delay(_initialDelay);
                
                device.WriteData(GetHeaderBytes(_payloadSize).ToArray());
                Progress?.Report(ProgressValueAfterInitialDelay);
                await Task.Delay(_delayAfterSendCommandHeader);

                device.WriteData(new ArraySegment<byte>(_firmware, SecureHeaderOffset, SecureHeaderSize).ToArray());
                Progress?.Report(ProgressValueAfterSendSecureHeader);
                
                byte[] buffer = new byte[Esc_r_default_size];
                // Any count other than 3 counts as a failed handshake, including a timeout that
                // returns fewer bytes.
                int bytesRead = device.ReadData(buffer, _secureHeaderResponseReadTimeout);
                if (bytesRead != Esc_r_default_size)
                {
                    throw new DYMOPrinterCommandException(FWResult.IncorrectResponseAfterSendingStartFWTransfer, "Incorrect response after sending the header");
                }
                
                if (buffer[0] != Protocol_Esc || buffer[1] != Protocol_r)
                {
                    throw new DYMOPrinterCommandException(FWResult.IncorrectResponseAfterSendingStartFWTransfer, "Incorrect response after sending the header");
                }

                if (buffer[2] != Esc_r_OK)
                {
                    throw new DYMOPrinterCommandException(FWResult.IncorrectResponseAfterSendingStartFWTransfer, $"Sending header/{SecureHeaderSize} returned error: {buffer[2]}");
                }
                Progress?.Report(ProgressValueAfterGetResponseForSecureHeader);

                // The remainder after the 128 header bytes is sent with a requested chunk size of
                // 1024, and Progress is passed through. For example, a 130,000-byte image leaves
                // 129,872 bytes: 126 full chunks plus one of 848.
                device.WriteData(new ArraySegment<byte>(_firmware, SecureHeaderSize, _firmware.Length - SecureHeaderSize).ToArray(), WriteChunkSize, progress: Progress);

                byte[] fwBuffer = new byte[Esc_r_default_size];
                bytesRead = device.ReadData(fwBuffer, _firmwareTransferResponseReadTimeout);
                if (bytesRead != Esc_r_default_size)
                {
                    throw new DYMOPrinterCommandException(FWResult.IncorrectResponseAfterFWTransfer, "Incorrect response after sending the firmware");
                }
                
                if (fwBuffer[0] != Protocol_Esc || fwBuffer[1] != Protocol_r)
                {
                    throw new DYMOPrinterCommandException(FWResult.IncorrectResponseAfterFWTransfer, "Incorrect response after sending the firmware");
                }

                if (fwBuffer[2] != Esc_r_OK)
                {
                    throw new DYMOPrinterCommandException(FWResult.IncorrectResponseAfterFWTransfer, $"Sending firmware returned error: {fwBuffer[2]}");
                }
                
                // The delay loop runs only after the second status check passes.
                for (var i = StartValueForWaitOnPrinterRebootAfterFirmwareInstalled; i < FinishValueForWaitOnPrinterRebootAfterFirmwareInstalled; i++)
                {
                    Progress?.Report(ProgressValueAfterSendFirmware + (ProgressValueStepForWaitPrinterRebootAfterFirmwareInstalled * i));
                    await Task.Delay(_delayValueForOneStepForWaitPrinterRebootAfterFirmwareInstalled);
                }

                Progress?.Report(ProgressFinishValue);
            }

            return EmptyCommandResult<NoResult>.New();
        }

        /// <summary>
        /// Used by the base GetRequestBytes(); SendCommand builds the same header itself and does
        /// not call this.
        /// </summary>
        public override byte[] GetRequestBytes(bool withHeader)
        {
            if (!withHeader)
            {
                return Array.Empty<byte>();
            }

            return GetHeaderBytes(_payloadSize).ToArray();
        }

        public override ICommandResult<NoResult> GetResult(byte[] resultBytes)
        {
            return EmptyCommandResult<NoResult>.New();
        }
    }
}
