/*
 * Declares P/Invoke entry points into the native DYMOPrinting.dll. They add a label bitmap to a
 * print job, either directly or through an XPS file, and end the job. The static constructor loads
 * the library through FileLoader before the first call, so the DllImport lookups can resolve it.
 */
using DYMO.CrossPlatform.Common.Windows.Helpers;
using System;
using System.Runtime.InteropServices;

namespace DYMO.LabelAPI.Windows.Printers
{
	/// <summary>
	/// Contains a set of p/invokes for interacting with native DYMO printer drivers.
	/// </summary>
	public static class DYMOPrinting
	{
		private const string ASSEMBLY_NAME = "DYMOPrinting.dll";

		/// <summary>
		/// The strings are marshalled as UTF-16 because of CharSet.Unicode. hBitmap is passed to
		/// the native side as a raw handle.
		/// </summary>
		[DllImport(ASSEMBLY_NAME, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode,
			EntryPoint = "AddLabelToPrintJob")]
		public static extern bool AddLabelToPrintJob([In] string printerName, [In] IntPtr hBitmap,
			[In] string printTicketXML, [In] double originHeight, [In] double originWidth);

		[DllImport(ASSEMBLY_NAME, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode,
			EntryPoint = "AddLabelToXpsPrintJob")]
		public static extern bool AddLabelToXpsPrintJob([In] string printerName, [In] IntPtr hBitmap,
			[In] string printTicketXML, [In] string xpsFileName);

		[DllImport(ASSEMBLY_NAME, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode,
			EntryPoint = "EndPrintJob")]
		public static extern void EndPrintJob();

		static DYMOPrinting()
		{
			FileLoader.LoadNativeLibrary(ASSEMBLY_NAME);
		}
	}
}
