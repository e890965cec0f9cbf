/*
 * Supplies the macOS-specific pieces a legacy printer communication needs for one MacPrinter,
 * which is fixed at construction. It starts and stops the communication's status timer, chooses a
 * command processor and derives a host name. It also reports connection, network and sharing
 * state. The communication object is passed into each call, and each status timer tick is
 * forwarded to that communication's UpdatePrinterStatus. All command processors created by one
 * decorator share a single throttler.
 */
using System;
using DYMO.LabelAPI.Mac.Printers;
using DYMO.LabelAPI.Mac.Printers.Usb;
using DYMO.CrossPlatform.Common;
using DYMO.PrinterCommands;
using DYMO.PrinterCommands.Throttlers;
using DYMO.LabelAPI.Printers.Usb;
using System.Threading.Tasks;

namespace DYMO.LabelAPI.Mac
{
    internal class PrinterCommunicationDecorator : IPrinterCommunicationDecorator
    {
        /// <summary>
        /// Created on first use of Value and shared by every processor GetCommandProcessor returns,
        /// so commands from the USB and the general processor of this decorator go through one
        /// throttler.
        /// </summary>
        private readonly Lazy<UsbCommandThrottler> _usbCommandThrottler = new Lazy<UsbCommandThrottler>();
        private MacPrinter _printer;

        public PrinterCommunicationDecorator(MacPrinter printer)
        {
            _printer = printer;
        }

        public Task Activate(BaseLegacyPrinterCommunication communication, bool setQueueFromNewLPS = false)
        {
            communication.StartStatusTimer();
            return Task.CompletedTask;
        }

        public void Deactivate(BaseLegacyPrinterCommunication communication)
        {
            communication.StopStatusTimer();
        }

        public CommandProcessor GetCommandProcessor(BaseLegacyPrinterCommunication communication)
        {
            // The managed USB processor is chosen only when the connection is USB and the helper
            // reports support; any other case, including unsupported USB, falls back to
            // CommandProcessorMac.
            if (_printer.connectionType == MacConnectionType.Usb)
            {
                var macPrinterDeviceHelper = new UsbPrinterDeviceHelper(_printer);
                if (macPrinterDeviceHelper.IsSupported())
                {
                    return new ManagedCommandProcessorUsb(macPrinterDeviceHelper, _usbCommandThrottler.Value);
                }
            }
            return new CommandProcessorMac(_printer, _usbCommandThrottler.Value);
        }

        public string GetHostName(BaseLegacyPrinterCommunication communication, bool excludeLocal = false)
        {
            // The host name is the text after the last space of the device name plus ".local":
            // "Office Label X1" gives "X1.local", and a name with no space is used whole, so "X1"
            // also gives "X1.local".
            int lastIndexOf = _printer.deviceName.LastIndexOf(" ");
            if (lastIndexOf < 0)
            {
                return _printer.deviceName + ".local";
            }
            // Step past the space itself so it is not part of the host name.
            lastIndexOf = lastIndexOf + 1;
            return _printer.deviceName.Substring(lastIndexOf) + ".local";
        }

        public string GetPortName(string printerName)
        {
            return string.Empty;
        }

        public string GetLegacyStatus(BaseLegacyPrinterCommunication communication)
        {
            return string.Empty;
        }

        public bool IsConnected(BaseLegacyPrinterCommunication communication)
        {
            return PrintingSupportGateway.IsConnected(_printer);
        }

        public bool IsNetworkPrinter(BaseLegacyPrinterCommunication communication)
        {
            // Only Bonjour and socket connections count as network; USB and any other connection
            // type do not.
            return _printer.connectionType == MacConnectionType.Bonjour || _printer.connectionType == MacConnectionType.Socket;
        }

        public bool IsSharedPrinter(BaseLegacyPrinterCommunication communication)
        {
            return false;
        }

        public async Task StatusTimerElapsed(BaseLegacyPrinterCommunication communication)
        {
            // Each timer tick delegates to the communication's own status update.
            await communication.UpdatePrinterStatus();
        }
    }
}
