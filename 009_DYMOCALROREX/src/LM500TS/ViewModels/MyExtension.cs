/*
 * Formats a byte count with localized unit names. Below 1024 it prints the raw count with the
 * Bytes label. Otherwise it divides by 1024 once and, if that is below 1024, prints the result
 * with the KB label, so 1536 becomes "1.5". Larger values are divided again and shown with the MB
 * label.
 */
using System;
using DYMO.CALROREX.LM500TS.Resources;
using Localization_Resources = DYMO.CALROREX.LM500TS.Resources.Localization_Resources;

namespace DYMO.CALROREX.LM500TS.ViewModels
{
	public static class MyExtension
	{
		public static string FormatMemorySize(this int size)
        {
            if (size < 1024)
            {
                return String.Format(@"{0} {1}", size, Localization_Resources.TSFileManagerLoc.Bytes);
            }
            double mbyte = Convert.ToDouble(size)/1024;
            if(mbyte < 1024)
            {
                // "#.##" drops trailing zeros, so 2048 prints as "2".
                return String.Format(@"{0:#.##} {1}", mbyte, Localization_Resources.TSFileManagerLoc.KB);
            }
            double gbyte = (mbyte/1024);
            return String.Format(@"{0:#.##} {1}", gbyte, Localization_Resources.TSFileManagerLoc.MB);
		}
	}
}
