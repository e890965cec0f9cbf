/*
 * Serves older label printers by asking the communication decorator for legacy status and
 * connection state. RefreshPrinterConnection runs the connection check before the status read, and
 * IsConnected notifies listeners only when its value actually changes.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Helpers;
using DYMO.LabelAPI.Interfaces;
using System.Threading.Tasks;

namespace DYMO.LabelAPI.Printers
{
    internal class LabelWriterLegacyPrinterCommunication : BaseLabelWriterLegacyPrinterCommunication, IPrinterInfo
    {
        public LabelWriterLegacyPrinterCommunication(string printerName, IPrinterCommunicationDecorator printerCommunicationDecorator, IPrintDecorator printDecorator) :
            base(printerName, printerCommunicationDecorator, printDecorator)
        {

        }

        protected IRegionHelper RegionHelper
        {
            get
            {
                // Resolved from the service locator on every read; nothing is cached here.
                return ServiceLocator.Instance.CreateTypeFromInterface<IRegionHelper>();
            }
        }

        internal override Task UpdatePrinterStatus()
        {
            Status = PrinterCommunicationDecorator.GetLegacyStatus(this);

            return Task.CompletedTask;
        }

        protected override Task UpdateConnectionStatus()
        {
            // Shared printers are never queried, so their IsConnected keeps its previous value,
            // false at first.
            if (!PrinterCommunicationDecorator.IsSharedPrinter(this))
                this.IsConnected = PrinterCommunicationDecorator.IsConnected(this);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Occurs when connection to printer is open or closed
        /// </summary>
        public event System.EventHandler<bool> IsConnectedChanged;

        bool _isConnected;
        public bool IsConnected
        {
            get
            {
                return _isConnected;
            }
            internal set
            {
                // Assigning the same value again raises nothing; on a change, IsConnectedChanged
                // fires before PropertyChanged.
                if (!(_isConnected == value))
                {
                    _isConnected = value;

                    IsConnectedChanged?.Invoke(this, this._isConnected);

                    OnPropertyChanged();
                }
            }
        }

        public bool IsNetworkPrinter
        {
            get
            {
                return PrinterCommunicationDecorator.IsNetworkPrinter(this);
            }
        }
        public async Task RefreshPrinterConnection()
        {
            // The connection is refreshed first, then the status; UpdatePrinterStatus here runs
            // whatever IsConnected says.
            await UpdateConnectionStatus();

            await UpdatePrinterStatus();
        }
    }
}
