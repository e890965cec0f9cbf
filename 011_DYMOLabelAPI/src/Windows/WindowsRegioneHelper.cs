/*
 * Reports the user's home region on Windows by reading the user's geographic location through
 * kernel32. Region and GeoName query the system on every read, without caching. Region sorts the
 * location's ISO code into US or European, and GeoName returns the two-letter region name of the
 * culture whose geo ID matches.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Linq;
using System.Globalization;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.LabelAPI.Windows
{
	using Interfaces;

	
	[DYMOExport(typeof(IRegionHelper), false,Override =true)]
	public class WindowsRegioneHelper : BaseRegioneHelper
	{
		#region Platform specific
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern Int32 GetUserGeoID(Int32 GeoClass);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern Int32 GetGeoInfo(
		 Int32 Location,
		 UInt32 GeoType,
		 StringBuilder GeoData,
		 Int32 Length,
		 UInt16 LangID);

		public override EDYMO_Region Region
		{
			get
			{

				return GetData();
			}
		}
		
		private static EDYMO_Region GetData()
		{

			uint GEO_ISO2 = 0x0004;
			int id = GetUserGeoID(16);
			// If GetGeoInfo writes nothing, the empty string falls through to European.
			StringBuilder buf = new StringBuilder(256);
			GetGeoInfo(id, GEO_ISO2, buf, 256, 0);
			String result = buf.ToString();

			EDYMO_Region region = EDYMO_Region.European;
			// The region is decided by the two-letter ISO code of the nation. Any other code
			// counts as European.
			if (result == "US" || result == "CA")
			{
				// Canada is grouped with the United States.
				region = EDYMO_Region.US;
			}
			else
			{
				region = EDYMO_Region.European;
			}
			return region;
		}

		public override String GeoName
		{
			get
			{
				return GetGeoName();
			}
		}
		#endregion
		private static String GetGeoName()
		{
			int homeLocationGeoId = GetUserGeoID(16);
			// Scans the specific cultures in order and takes the first whose RegionInfo has the
			// user's geo ID; several cultures can share one region, so the first match is used.
			return CultureInfo.GetCultures(CultureTypes.SpecificCultures).Select(x => new RegionInfo(x.ToString())).FirstOrDefault(r => r.GeoId == homeLocationGeoId).TwoLetterISORegionName;
		}

	}
}
