/*
 * Supplies the LabelWriter 5xx-specific steps for the base firmware update flow.
 * CheckPrinterVersion and CheckPrinterStatus add FirmwareInstallBlocker flags for a failed query,
 * bootloader mode or a reported printer error. RebootToServiceMode sends a reflash command and
 * polls the version until it reports Factory mode. IsPrinterInNormalMode waits and retries until
 * the version reports Normal mode. A null command result is treated throughout as a failed
 * exchange.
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

namespace DYMO.LabelAPI.Printers.Firmware.Lw5xx
{
    public class Lw5xxFirmwareUpdateProcessor : BaseFirmwareUpdateProcessor
    {
        #region Public / Protected properties and methods

        public Lw5xxFirmwareUpdateProcessor(CommandProcessor commandProcessor, ICommunicationSuspender communicationSuspender)
                                : base(commandProcessor, communicationSuspender)
        { }

        /// <summary>
        /// Keeps the incoming flags and adds CommunicationError on a failed query or
        /// PrinterRebootRequired when the printer is already in Factory (bootloader) mode.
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

        /// <summary>
        /// Only the reported error ID is checked here; on a failed query the result is
        /// CommunicationError alone, without the flags passed in.
        /// </summary>
        protected override async Task<FirmwareInstallBlocker> CheckPrinterStatus(FirmwareInstallBlocker blockers)
        {
            var rejectionReasons = blockers;
            var printerStatusResult = await this.SendPrinterStatusCommand().ConfigureAwait(false);
            if (printerStatusResult == null)
            {
                DYMOLog.Info("Firmware update rejected. Error by get printer status.");
                return FirmwareInstallBlocker.CommunicationError;
            }
            if (printerStatusResult.Result.ErrorID == (int)EPrinterState.Error)
            {
                DYMOLog.Info("Firmware update rejected. Printer report about errors.");
                rejectionReasons |= FirmwareInstallBlocker.PrinterError;
            }

            return rejectionReasons;
        }

        /// <summary>
        /// Returns true at the first Factory-mode report and false if the reflash fails or every
        /// poll misses. Cancellation surfaces as OperationCanceledException, and the finally
        /// reports 100 on success, failure and cancellation alike.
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
                // Twenty polls 500 ms apart allow about ten seconds; progress rises by 6 after
                // each failed poll, starting from 30.
                for (var i = 0; i < 20; i++)
                {
                    await Task.Delay(TimeSpan.FromMilliseconds(500), cancellationToken).ConfigureAwait(false);
                    var printerVersionResult = await this.SendPrinterEngineVersionCommand().ConfigureAwait(false);
                    if (printerVersionResult != null
                        && new FirmwareVersion(printerVersionResult.Result.FirmwareVer).AppMode == FirmwareAppMode.Factory)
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
        /// Waits five seconds before the first query, then tries up to ten times 500 ms apart, so a
        /// printer that never returns takes about ten seconds plus query time before false.
        /// </summary>
        protected override async Task<bool> IsPrinterInNormalMode()
        {
            await Task.Delay(TimeSpan.FromMilliseconds(5000));
            for (var i = 0; i < 10; i++)
            {
                var printerVersionResult = await this.SendPrinterEngineVersionCommand().ConfigureAwait(false);
                if (printerVersionResult != null
                    && new FirmwareVersion(printerVersionResult.Result.FirmwareVer).AppMode == FirmwareAppMode.Normal)
                    return true;
                await Task.Delay(TimeSpan.FromMilliseconds(500));
            }
            
            return false;
        }
        #endregion
        #region Private members

        private Task<ICommandResult<PrinterVersionLw5>> SendPrinterEngineVersionCommand()
        {
            return this.CommandProcessor.GetSilent(new PrinterVersionCommand<PrinterVersionLw5>());
        }

        private Task<ICommandResult<Lw550PrinterStatus>> SendPrinterStatusCommand()
        {
            return this.CommandProcessor.GetSilent(PrinterStatusCommand<Lw550PrinterStatus>.GetReadCommand());
        }

        private async Task<bool> SendReflashCommand()
        {
            try
            {
                // Only DYMOPrinterCommandException is logged and turned into false; any other
                // exception propagates.
                await ReflashCommand.GetWriteCommand(true).SendCommand(this.CommandProcessor).ConfigureAwait(false);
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
