/*
 * Adds reading and writing of a printer's network settings, plus a SuspendStatusRequests flag that
 * pauses status polling while such an exchange runs. UpdatePrinterStatus runs the base poll only
 * when the flag is clear, and it logs socket failures instead of letting them escape.
 */
using DYMO.CrossPlatform.Common;
using DYMO.PrinterCommands;
using DYMO.PrinterCommands.Commands;
using System.Net.Sockets;
using System.Threading.Tasks;
using System;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.LabelAPI.Printers
{
    internal class LabelWriterLANConfigPrinterCommunication : LabelWriterRollDetectionPrinterCommunication, ILANConfiguration
    {
        /// <summary>
        /// Set by the LAN configuration methods and by subclass polls, and reset in their finally
        /// blocks.
        /// </summary>
        protected bool SuspendStatusRequests { get; set; }

        public LabelWriterLANConfigPrinterCommunication(string printerName, string driverName, IPrinterCommunicationDecorator printerCommDecorator, IPrintDecorator printDecorator) :
            base(printerName, driverName, printerCommDecorator, printDecorator)
        {
        }

        internal override async Task UpdatePrinterStatus()
        {
            try
            {
                if (!SuspendStatusRequests)
                {
                    await base.UpdatePrinterStatus();
                }
            }
            catch (SocketException ex)
            {
                 // Socket errors during a poll are logged and swallowed; other exceptions still
                 // propagate.
                 DYMOLog.Error(ex);
            }
        }

        #region Network Configuration
        public async Task<NetworkConfiguration> GetLANConfiguration()
        {
            try
            {
                // Exceptions from the read reach the caller, but the finally still clears the
                // flag.
                this.SuspendStatusRequests = true;

                CommandLANConfig commandLANConfig = CommandLANConfig.GetReadCommand();

                var result = await base.PrinterCommunicationDecorator.GetCommandProcessor(this).ProcessCommand<NetworkConfiguration>(commandLANConfig);

                return result.Result;

            }
            finally
            {
                this.SuspendStatusRequests = false;
            }
        }

        public async Task<bool> SetLANConfiguration(NetworkConfiguration configuration)
        {
            try
            {
                this.SuspendStatusRequests = true;

                CommandLANConfig commandLANConfig = CommandLANConfig.GetWriteCommand(configuration);

                var result = await base.PrinterCommunicationDecorator.GetCommandProcessor(this).ProcessCommand<NetworkConfiguration>(commandLANConfig);

                // True means the write command was processed without an exception; the reply
                // itself is not checked. Any exception gives false.
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                this.SuspendStatusRequests = false;
            }
        }
        #endregion
    }
}
