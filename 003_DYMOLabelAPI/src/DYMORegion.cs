/*
 * Derives the user's region and a geo code from the current culture. DYMORegionHelper resolves the
 * registered IRegionHelper through the service locator on every property read, and
 * BaseRegioneHelper is exported as that helper, with virtual members a subclass can override.
 */
using DYMO.LabelAPI.Interfaces;

#pragma warning disable 1591

namespace DYMO.LabelAPI
{
    public class DYMORegionHelper
    {        
        public static EDYMO_Region CurrentRegion => CrossPlatform.Common.ServiceLocator.ServiceLocator.Instance.CreateTypeFromInterface<IRegionHelper>().Region;
        public static bool IsRegionUS => CrossPlatform.Common.ServiceLocator.ServiceLocator.Instance.CreateTypeFromInterface<IRegionHelper>().IsRegionUS;
    }

    /// base code for parsing region info from OS Locale
    [CrossPlatform.Common.ServiceLocator.DYMOExport(typeof(IRegionHelper), false)]
    public class BaseRegioneHelper : IRegionHelper
    {
        public virtual EDYMO_Region Region => GetData();

        /// <summary>
        /// this api is refactored from measurement system to be compliant with the above interface
        /// </summary>
        protected virtual EDYMO_Region GetData()
        {
            EDYMO_Region result = EDYMO_Region.EMEA;
            var currentLanguage = System.Globalization.CultureInfo.CurrentCulture;
            // Any culture whose language is English counts as US here, so en-GB also yields
            // NorthAmerica; otherwise a culture whose English name contains "Canada" does;
            // everything else stays EMEA.
            if (IsRegionUS || currentLanguage.EnglishName.Contains("Canada"))
                result = EDYMO_Region.NorthAmerica;
            return result;
        }

        public bool IsRegionUS => System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "en";

        public virtual string GeoName => GetGeoName();

        protected virtual string GetGeoName()
        {
            string result = "US";

            try
            {
                // Takes the part after the first hyphen: "fr-CA" gives "CA", "zh-Hans-CN" gives
                // "Hans". A neutral or invariant culture has no second part, the index throws and
                // "US" is kept.
                result = System.Globalization.CultureInfo.CurrentCulture.Name.Split('-')[1];
            }
            catch (System.IndexOutOfRangeException) { }

            return result;
        }
    }
}
