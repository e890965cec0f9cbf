/*
 * Decides the device region and geo name from the country code of the current NSLocale, for the
 * base region helper to use.
 */
using DYMO.LabelAPI.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using Foundation;

namespace DYMO.LabelAPI.Mac.Helpers
{
    [DYMOExportAttribute(typeof(IRegionHelper), false, Override = true)]
    public class MacRegionHelper : BaseRegioneHelper
    {
        /// <summary>
        /// Every country other than the US or Canada falls into EMEA.
        /// </summary>
        protected override EDYMO_Region GetData()
        {
            var region = EDYMO_Region.EMEA;

            var country = NSLocale.CurrentLocale.CountryCode;
            // A null country code fails both comparisons and so stays EMEA.
            if (country == "US" || country == "CA")
            {
                region = EDYMO_Region.NorthAmerica;
            }

            return region;
        }

        protected override string GetGeoName()
        {
            // Returns the raw locale country code, which may be null.
            return NSLocale.CurrentLocale.CountryCode;
        }
    }
}
