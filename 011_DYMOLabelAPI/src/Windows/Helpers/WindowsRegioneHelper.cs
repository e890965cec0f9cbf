/*
 * Works out the Windows user's home region by asking kernel32 for the home geo ID. Region reads
 * that ID's two-letter code and classifies it as North America or EMEA. GeoName instead matches
 * the ID against the .NET specific cultures to get a region code. Both properties recompute on
 * every read and call into the OS each time, so nothing is cached between calls.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Globalization;
using DYMO.LabelAPI.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.LabelAPI.Windows.Helpers
{
    /// <summary>
    /// Registered with the service locator as the IRegionHelper implementation, with Override set.
    /// </summary>
    [DYMOExport(typeof(IRegionHelper), false, Override = true)]
    public class WindowsRegioneHelper : BaseRegioneHelper
    {
        #region DllImports

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int GetUserGeoID(int GeoClass);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int GetGeoInfo(int Location, uint GeoType, StringBuilder GeoData, int Length, ushort LangID);
        #endregion DllImports

        #region Fields and Properties

        /// <summary>
        /// Two-letter ISO codes of the home locations that map to North America.
        /// </summary>
        private static readonly string[] _northAmericaRegionList = new string[] { "US", "CA" };

        public override EDYMO_Region Region
        {
            get
            {
                return GetData();
            }
        }

        public override string GeoName
        {
            get
            {
                return GetGeoName();
            }
        }
        #endregion Fields and Properties

        #region Private methods

        /// <summary>
        /// Reads the two-letter ISO code of the user's home location and classifies it. If GetGeoInfo
        /// fails the buffer stays empty, nothing matches and the result is EMEA.
        /// </summary>
        private static EDYMO_Region GetData()
        {
            uint getIso2GeoType = 0x00000004;
            // GetGeoName passes the same geo class value, so both properties describe the same
            // home location.
            int iHome = WindowsRegioneHelper.GetUserGeoID(16);
            // The buffer capacity and the Length argument are both 256, so the API is told exactly
            // how much room it may fill.
            StringBuilder sFriendlyName = new StringBuilder(256);
            GetGeoInfo(iHome, getIso2GeoType, sFriendlyName, 256, 0);
            string homeLocation = sFriendlyName.ToString();

            // The match is exact and case-sensitive: "US" or "CA" gives NorthAmerica, while "GB"
            // or "DE" gives EMEA.
            bool inNorthAmerica = _northAmericaRegionList.Contains(homeLocation);

            return inNorthAmerica ? EDYMO_Region.NorthAmerica : EDYMO_Region.EMEA;
        }

        private static string GetGeoName()
        {
            int homeLocationGeoId = WindowsRegioneHelper.GetUserGeoID(16);
            // Builds a RegionInfo for each specific culture and keeps the first whose GeoId equals
            // the home ID. Several cultures share a region (en-US and es-US both give US), so the
            // first match is enough. If no culture matches, the null-conditional makes the result
            // null.
            return CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                .Select(x => new RegionInfo(x.ToString()))
                .FirstOrDefault(r => r.GeoId == homeLocationGeoId)
                ?.TwoLetterISORegionName;
        }

        #endregion Private methods
    }
}
