/*
 * Tracks the status, battery level and charging state of a LabelManager tape printer.
 * UpdatePrinterStatus parses the tape status into a PnpStatus, copies its battery fields, then
 * derives Error from it. A response that PnpStatus.Parse rejects resets all of these values.
 */
using System.Threading.Tasks;
using DYMO.LabelAPI.Helpers;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.LabelAPI.Resources.Localization;

namespace DYMO.LabelAPI.Windows.Printers
{
	internal class LabelManagerLegacyPrinterCommunication : BaseWindowsLabelManagerLegacyPrinterCommunication, IBattery
	{
		public LabelManagerLegacyPrinterCommunication(string printerName) 
			: base(printerName)
		{
		}


		override internal Task UpdatePrinterStatus()
		{
			var response = PrintingSupportGateway.GetTapePrinterStatus(PrinterName);
			try
			{
				Status = PnpStatus.Parse(response);
			}
			catch (System.ArgumentException)
			{
				Status = null;
				BatteryLevel = 0;
				IsCharging = false;
				Error = null;
				return Task.CompletedTask;
			}
			
			BatteryLevel = Status.BatteryChargedPercentage;
			IsCharging = Status.BatteryStatus == PnpStatus.Enums.BatteryStatus.Charging;

			UpdatePrinterError();

			return Task.CompletedTask;
		}

		// p/invoke from the unmanaged code fails if this property is an auto property, so leave this as is
		public event System.EventHandler<int> BatteryLevelChanged;
		private int _batteryLevel;
		/// <summary>
		/// BatteryLevelChanged and the property notification are raised only when the level
		/// actually changes.
		/// </summary>
		public int BatteryLevel 
		{
			get => _batteryLevel;
			protected set 
			{ 
				if (_batteryLevel != value)
				{
					_batteryLevel = value;
					BatteryLevelChanged?.Invoke(this, _batteryLevel);
					OnPropertyChanged(nameof(BatteryLevel));
				}
			} 
		}

		private bool _isCharging;
		/// <summary>
		/// Unlike BatteryLevel, this notifies on every set, even when the value is unchanged.
		/// </summary>
		public bool IsCharging
		{
			get => _isCharging;
			protected set
			{
				_isCharging = value;
				OnPropertyChanged(nameof(IsCharging));
			}
		}

		/// <summary>
		/// Print errors take precedence over battery errors. A print error not listed here maps to
		/// SystemFailure, and a battery error is shown by its enum name.
		/// </summary>
		private void UpdatePrinterError()
		{
			if (Status.PrintError != PnpStatus.Enums.PrintError.None)
			{
				if (Status.PrintError == PnpStatus.Enums.PrintError.NoCassette)
				{
					Error = PrinterStatusLoc.NoCassetteInstalled;
				}
				else if (Status.PrintError == PnpStatus.Enums.PrintError.NoPowerToPrint)
				{
					Error = PrinterStatusLoc.LowBatteryCritical;
				}
				else
				{
					Error = PrinterStatusLoc.SystemFailure;
				}
			}
			else if (Status.BatteryError != PnpStatus.Enums.BatteryError.None)
			{
				Error = Status.BatteryError.ToString();
			}
			else
			{
				Error = null;
			}
		}
	}
}
