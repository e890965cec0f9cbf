/*
 * Supplies the Bluetooth connection behavior for a legacy printer communication object. Activate
 * and Deactivate only set its Connected flag, logging a failure instead of throwing. Status
 * polling is delegated to the communication object's own UpdatePrinterStatus. The decorator keeps
 * no state of its own and reports itself as Bluetooth, never as a network or shared printer.
 */
using DYMO.CrossPlatform.Common;
using DYMO.PrinterCommands;
using System;
using System.Threading.Tasks;

namespace DYMO.LabelAPI.Windows.Printers.Decorators
{
    internal class LabelManagerBLEPrinterCommunicationDecorator : IPrinterCommunicationDecorator, IPrinterConnectionType
    {
        public LabelManagerBLEPrinterCommunicationDecorator() { }

        /// <summary>
        /// Returns an already completed task, so awaiting it finishes at once. The
        /// setQueueFromNewLPS argument has no effect here.
        /// </summary>
        public Task Activate(BaseLegacyPrinterCommunication communication, bool setQueueFromNewLPS = false)
        {
            try
            {
                communication.Connected = true;
            }
            catch (Exception ex)
            {
                DYMOLog.Error(ex);
            }

            return Task.CompletedTask;
        }

        public void Deactivate(BaseLegacyPrinterCommunication communication)
        {
            try
            {
                communication.Connected = false;
            }
            catch (Exception ex)
            {
                DYMOLog.Error(ex);
            }
        }

        public CommandProcessor GetCommandProcessor(BaseLegacyPrinterCommunication communication)
        {
            throw new NotImplementedException();
        }

        public bool IsConnected(BaseLegacyPrinterCommunication communication)
        {
            throw new NotImplementedException();
        }

        public bool IsNetworkPrinter(BaseLegacyPrinterCommunication communication)
        {
            return false;
        }

        public bool IsSharedPrinter(BaseLegacyPrinterCommunication communication)
        {
            return false;
        }

        /// <summary>
        /// Awaits UpdatePrinterStatus on the given communication, so any exception from that
        /// refresh reaches this method's caller.
        /// </summary>
        public async Task StatusTimerElapsed(BaseLegacyPrinterCommunication communication)
        {
            await communication.UpdatePrinterStatus();
        }

        /// <summary>
        /// Fixed value, which UpdateConnectionType leaves unchanged by doing nothing.
        /// </summary>
        public ConnectionType ConnectionType => ConnectionType.Bluetooth;

        public void UpdateConnectionType(BaseLegacyPrinterCommunication communication)
        {
        }

        public string GetHostName(BaseLegacyPrinterCommunication communication, bool excludeLocal = false)
        {
            throw new NotImplementedException();
        }

        public string GetLegacyStatus(BaseLegacyPrinterCommunication communication)
        {
            throw new NotImplementedException();
        }
        public string GetPortName(string printerName)
        {
            throw new NotImplementedException();
        }
    }
}
