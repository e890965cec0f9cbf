/*
 * Gives the legacy printer communication pipeline a Bluetooth connection type that does no I/O of
 * its own. Activate and Deactivate only set the Connected flag on the given communication.
 * IsConnected reports true, and the network and shared checks report false. The command processor,
 * host name, legacy status and port name lookups throw NotSupportedException, so any caller on the
 * BLE path must avoid them.
 */
using System;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Apple.Shared.BLE;
using DYMO.PrinterCommands;

namespace DYMO.LabelAPI.Mac.Printers.Decorators
{
    /// <summary>
    /// Empty virtual communication as there is no need - everything is using direct data and status callbacks
    /// </summary>
    internal class LabelManagerBLEPrinterCommunicationDecorator : IPrinterCommunicationDecorator, IPrinterConnectionType
    {
        private BLEDevice _device;
        
        public LabelManagerBLEPrinterCommunicationDecorator(BLEDevice device)
        {
            _device = device;
        }

        public Task Activate(BaseLegacyPrinterCommunication communication, bool setQueueFromNewLPS = false)
        {
            // The setQueueFromNewLPS argument has no effect here.
            communication.Connected = true;
            
            return Task.CompletedTask;
        }

        public void Deactivate(BaseLegacyPrinterCommunication communication)
        {
            communication.Connected = false;
        }

        public CommandProcessor GetCommandProcessor(BaseLegacyPrinterCommunication communication)
        {
            // There is no command processor for BLE; callers reaching this get
            // NotSupportedException.
            throw new NotSupportedException();
        }
        
        public bool IsConnected(BaseLegacyPrinterCommunication communication)
        {
            // Returns true even after Deactivate has cleared Connected, so the flag and this
            // result can disagree.
            return true;
        }

        public bool IsNetworkPrinter(BaseLegacyPrinterCommunication communication)
        {
            return false;
        }

        public bool IsSharedPrinter(BaseLegacyPrinterCommunication communication)
        {
            return false;
        }

        public Task StatusTimerElapsed(BaseLegacyPrinterCommunication communication)
        {
            // There is no polling here; status arrives through the print decorator's
            // characteristic notifications instead.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Always Bluetooth, and UpdateConnectionType leaves it unchanged.
        /// </summary>
        public ConnectionType ConnectionType => ConnectionType.Bluetooth;

        public void UpdateConnectionType(BaseLegacyPrinterCommunication communication)
        {
            
        }

        public string GetHostName(BaseLegacyPrinterCommunication communication, bool excludeLocal = false)
        {
            throw new NotSupportedException();
        }

        public string GetLegacyStatus(BaseLegacyPrinterCommunication communication)
        {
            throw new NotSupportedException();
        }

        public string GetPortName(string printerName)
        {
            throw new NotSupportedException();
        }
    }
}
