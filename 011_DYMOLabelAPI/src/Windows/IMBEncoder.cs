/*
 * Turns a ZIP code into a 65-character bar string by calling the USPS4CB function of a native
 * library, which the static constructor loads before first use.
 */
using System;
using System.Text;

using System.Runtime.InteropServices;
using DYMO.LabelAPI.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;

using DYMO.CrossPlatform.Common.Windows.Helpers;

namespace DYMO.LabelAPI.Windows
{
	public class IMBEncoder : IIMBEncoder
	{
		[DllImport("kernel32.dll")]
		private static extern IntPtr LoadLibrary(string dllToLoad);

		const string USPS_NAME = "usps4cb.dll";

        static IMBEncoder()
        {
            // Runs before any member of the class is used, so the library is loaded ahead of the
            // first USPS4CB call.
            FileLoader.LoadNativeLibrary(USPS_NAME);
		}


		#region USPS Import
		[DllImport(USPS_NAME, CallingConvention = CallingConvention.Cdecl)]
		static extern int USPS4CB(StringBuilder trackString,
								   StringBuilder routeString,
								   StringBuilder barString);

#endregion

		public string Encode(string zipCode)
		{
			StringBuilder trackString = new StringBuilder("00261000000000000000");
			// Hyphens are removed, so 12345-6789 is passed as 123456789.
			StringBuilder routeString = new StringBuilder(zipCode.Replace("-", string.Empty));
			// The native call writes into this buffer; the result must reach 65 characters or
			// Substring throws.
			StringBuilder barString = new StringBuilder(66);
			USPS4CB(trackString, routeString, barString);
			return barString.ToString().Substring(0, 65);
		}

	}
}
