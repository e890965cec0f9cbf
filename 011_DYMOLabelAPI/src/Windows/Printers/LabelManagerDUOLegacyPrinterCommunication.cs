/*
 * Reports status for a LabelManager DUO printer. It reads the LabelWriter status string and sets
 * Error from it.
 */
using DYMO.LabelAPI.Helpers;
using DYMO.LabelAPI.Resources.Localization;
using System.Threading.Tasks;

namespace DYMO.LabelAPI.Windows.Printers
{
	internal class LabelManagerDUOLegacyPrinterCommunication : BaseWindowsLabelManagerLegacyPrinterCommunication
	{
		public LabelManagerDUOLegacyPrinterCommunication(string printerName) 
			: base(printerName)
		{
		}

		override internal Task UpdatePrinterStatus()
		{
			var response = PrintingSupportGateway.GetLabelWriterStatus(PrinterName, false);
			// Only a one-character response is examined. A null, empty or longer response clears
			// Error.
			if (!string.IsNullOrEmpty(response) && response.Length == 1)
			{
				UpdatePrinterError(response[0]);
			}
			else
			{
				Error = null;
			}
			return Task.CompletedTask;
		}

		private void UpdatePrinterError(int val)
		{
			
			// Error is cleared first, so any code other than the one checked below leaves no
			// error.
			Error = null;

			if (val == 0x20AC)
			{
				Error = PrinterStatusLoc.NoCassetteInstalled;
			}
		}
	}
}
