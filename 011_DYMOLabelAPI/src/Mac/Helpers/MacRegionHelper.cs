using DYMO.LabelAPI.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using Foundation;

namespace DYMO.LabelAPI.Mac.Helpers
{
    [DYMOExportAttribute(typeof(IRegionHelper), false, Override = true)]
    public class MacRegionHelper : BaseRegioneHelper
    {
        public override EDYMO_Region Region
        {
            get { return GetData(); }
        }

        /// <summary>
        /// Every country other than the US or Canada falls into ENAmerica.
        /// </summary>
        private static EDYMO_Region GetData()
        {
            var region = EDYMO_Region.ENAmerica;

            var country = NSLocale.CurrentLocale.CountryCode;
            if (country == "US" || country == "CA")
            {
                region = EDYMO_Region.ENUSCanada;
            }

            return region;
        }

        public override string GeoName
        {
            get { return GetGeoName(); }
        }

        /// <summary>
        /// The country code is read fresh on each access and is not cached.
        /// </summary>
        private static string GetGeoName()
        {
            return NSLocale.CurrentLocale.CountryCode;
        }
    }
}
