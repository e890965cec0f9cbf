/*
 * Event arguments that pair an installed printer with the status change reported for it.
 */
using System;

namespace DYMO.Common.PrinterSupport
{
	public class SpoolerStatusEventArgs : EventArgs
	{
		public SpoolerStatusEventArgs(InstalledPrinter printer, EPrinterStatusChanged status)
		{
			Printer = printer;
			Status = status;
		}

		public InstalledPrinter Printer { get; set; }
		public EPrinterStatusChanged Status { get; set; }
	}
}
