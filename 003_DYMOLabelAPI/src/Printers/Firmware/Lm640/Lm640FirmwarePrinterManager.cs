/*
 * Supplies the LM640-specific steps for the base firmware update flow; the manager passes one
 * command processor to both itself and its update processor. The two checks add
 * FirmwareInstallBlocker flags: the version check flags a failed query or bootloader mode, and the
 * status check flags a failed query, low battery or a printer error. RebootToServiceMode sends a
 * reflash command and then polls the version until it reports Factory mode. A null command result
 * is treated throughout as a failed exchange with the printer.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI.Printers.Firmware.Enums;
using DYMO.LabelAPI.Printers.Interfaces;
using DYMO.PrinterCommands;
using DYMO.PrinterCommands.Commands.PrinterInfo;
using DYMO.PrinterCommands.Commands.UpdateProtocol;

namespace DYMO.LabelAPI.Printers.Firmware.Lm640
{
    public class Lm640FirmwarePrinterManager : FirmwarePrinterManager<PrinterVersionLm640>
    {
        public Lm640FirmwarePrinterManager(CommandProcessor commandProcessor, ICommunicationSuspender communicationSuspender)
            : base(commandProcessor, new Lm640FirmwareUpdateProcessor(commandProcessor, communicationSuspender))
        { }
    }

    public class Lm640FirmwareUpdateProcessor : BaseFirmwareUpdateProcessor
    {
        /// <summary>
        /// A battery level at or below this blocks the update: 25 is rejected, 26 passes.
        /// </summary>
        private const int BatteryLowLevelThreshold = 25;

        #region Public / Protected properties and methods

        public Lm640FirmwareUpdateProcessor(CommandProcessor commandProcessor, ICommunicationSuspender communicationSuspender)
                                : base(commandProcessor, communicationSuspender)
        { }

        /// <summary>
        /// Adds flags to the incoming set rather than replacing it; Factory app mode means the
        /// printer is already in its bootloader.
        /// </summary>
        protected override async Task<FirmwareInstallBlocker> CheckPrinterVersion(FirmwareInstallBlocker blockers)
        {
            var printerVersionResult = await this.SendPrinterEngineVersionCommand().ConfigureAwait(false);
            if (printerVersionResult == null)
            {
                DYMOLog.Info("Firmware update rejected. Error by get version info.");
                return blockers | FirmwareInstallBlocker.CommunicationError;
            }
            if (new FirmwareVersion(printerVersionResult.Result.FirmwareVer).AppMode == FirmwareAppMode.Factory)
            {
                DYMOLog.Info("Firmware update warning. Printer in bootloader mode.");
                return blockers | FirmwareInstallBlocker.PrinterRebootRequired;

            }
            return blockers;
        }

        protected override async Task<FirmwareInstallBlocker> CheckPrinterStatus(FirmwareInstallBlocker blockers)
        {
            var rejectionReasons = blockers;
            var printerStatusResult = await this.SendPrinterStatusCommand().ConfigureAwait(false);
            if (printerStatusResult == null)
            {
                DYMOLog.Info("Firmware update rejected. Error by get printer status.");
                // On a failed status query the result is CommunicationError alone, without the
                // flags passed in.
                return FirmwareInstallBlocker.CommunicationError;
            }
            // Battery and error checks are independent, so both BatteryLow and PrinterError can be
            // set together.
            if (printerStatusResult.Result.BatteryLevel <= BatteryLowLevelThreshold)
            {
                DYMOLog.Info("Firmware update rejected. Low battery level.");
                rejectionReasons |= FirmwareInstallBlocker.BatteryLow;
            }
            if (printerStatusResult.Result.ErrorID == (int)EPrinterState.Error)
            {
                DYMOLog.Info("Firmware update rejected. Printer report about errors.");
                rejectionReasons |= FirmwareInstallBlocker.PrinterError;
            }

            return rejectionReasons;
        }

        /// <summary>
        /// Returns true once the printer reports Factory mode, and false if the reflash fails or
        /// the polls run out. Cancellation surfaces as OperationCanceledException from the checks
        /// or the delay, and the finally reports 100 on every exit.
        /// </summary>
        protected override async Task<bool> RebootToServiceMode(IProgress<double> progress, CancellationToken cancellationToken)
        {
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                progress.Report(10);
                if (!await this.SendReflashCommand().ConfigureAwait(false))
                {
                    DYMOLog.Info("Firmware update interrupted. Reboot command fail.");
                    return false;
                }

                cancellationToken.ThrowIfCancellationRequested();
                progress.Report(30);
                // Ten polls 500 ms apart allow about five seconds; after each failed poll progress
                // goes 30, 36, and so on up to 84 (30 + 9 * 6).
                for (var i = 0; i < 10; i++)
                {
                    await Task.Delay(TimeSpan.FromMilliseconds(500), cancellationToken).ConfigureAwait(false);
                    var printerVersionResult = await this.SendPrinterEngineVersionCommand().ConfigureAwait(false);
                    if ((printerVersionResult != null) && new FirmwareVersion(printerVersionResult.Result.FirmwareVer).AppMode == FirmwareAppMode.Factory)
                        return true;
                    progress.Report(30 + i * 6);
                }
                return false;
            }
            finally
            {
                progress.Report(100);
            }
        }
        /// <summary>
        /// A single query with no wait or retry; a failed query counts as not in normal mode.
        /// </summary>
        protected override async Task<bool> IsPrinterInNormalMode()
        {
            var printerVersionResult = await this.SendPrinterEngineVersionCommand().ConfigureAwait(false);
            return printerVersionResult != null && new FirmwareVersion(printerVersionResult.Result.FirmwareVer).AppMode == FirmwareAppMode.Normal;
        }

        #endregion

        #region Private members

        private Task<ICommandResult<PrinterVersionLm640>> SendPrinterEngineVersionCommand()
        {
            return this.CommandProcessor.GetSilent(new PrinterVersionCommand<PrinterVersionLm640>());
        }

        private Task<ICommandResult<Lm640PrinterStatus>> SendPrinterStatusCommand()
        {
            return this.CommandProcessor.GetSilent(PrinterStatusCommand<Lm640PrinterStatus>.GetReadCommand());
        }

        private async Task<bool> SendReflashCommand()
        {
            try
            {
                // Only DYMOPrinterCommandException is logged and turned into false; other
                // exceptions propagate to the caller.
                await ReflashCommand.GetWriteCommand(false).SendCommand(this.CommandProcessor).ConfigureAwait(false);
            }
            catch (DYMOPrinterCommandException exception)
            {
                DYMOLog.Error(exception);
                return false;
            }
            return true;
        }

        #endregion
    }
}
