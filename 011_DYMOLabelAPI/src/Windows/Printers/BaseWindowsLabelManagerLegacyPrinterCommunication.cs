using DYMO.CrossPlatform.Common.MVVM;
using DYMO.LabelAPI.Helpers;
using DYMO.LabelAPI.Windows.Helpers;
using System;
using System.Threading.Tasks;

namespace DYMO.LabelAPI.Windows.Printers
{
	internal abstract class BaseWindowsLabelManagerLegacyPrinterCommunication : BaseLabelManagerLegacyPrinterCommunication, IPrinterInfo, IWindowsDeviceInfo
	{
		public BaseWindowsLabelManagerLegacyPrinterCommunication(string printerName) 
			: base(printerName, new PrinterCommunicationDecorator(), new LabelManagerPrintDecorator())
		{
		}

		/// <summary>
		/// Shared printers keep their last connection state because no probe is made for them.
		/// </summary>
		protected override Task UpdateConnectionStatus()
		{
			if (!IsSharedPrinter)
			{
				IsConnected = PrintingSupportGateway.IsPrinterConnected(PrinterName);
			}
			return Task.CompletedTask;
		}
		
		// p/invoke from the unmanaged code fails if this property is an auto property, so leave this as is
		public event EventHandler<bool> IsConnectedChanged;
		private bool _isConnected;

		public bool IsConnected
		{
			get => _isConnected;
			internal set 
			{ 
				// Events fire only on an actual change, so repeated refreshes with the same state
				// stay silent.
				if (_isConnected != value)
				{
					_isConnected = value;

					IsConnectedChanged?.Invoke(this, _isConnected);
					OnPropertyChanged(nameof(IsConnected));
					
				}
			}
		}

		protected PnpStatus Status { get; set; }

		// TouchScreen PC printers return true for IsLocal
		// so we're using our own networking detection
		public bool IsNetworkPrinter => PrintingSupportGateway.IsPrinterNetworked(PrinterName);
		
		public bool IsSharedPrinter => PrinterHelpers.IsSharedPrinter(this);
		
		/// <summary>
		/// Connection is checked before status so the status query sees the updated connection
		/// state.
		/// </summary>
		public async Task RefreshPrinterConnection()
		{
			await UpdateConnectionStatus();
			await UpdatePrinterStatus();
		}
	}
}
