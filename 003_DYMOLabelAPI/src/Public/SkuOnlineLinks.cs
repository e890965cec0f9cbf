/*
 * Builds store URLs for a label SKU. It lazily loads SKU links from an embedded XML resource and
 * maps region codes to store locales. For region "US", a known SKU returns its stored link
 * directly. Otherwise the locale comes from StoreIds, defaulting to GB, and the method returns a
 * product search URL when there is a search term, or the locale's home page when there is not.
 */
namespace DYMO.LabelAPI.Public
{
    using DYMO.CrossPlatform.Common;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Xml.Linq;

    public class SkuOnlineLinks
    {
        /// <summary>
        /// The XML root holds one child per country, with Country and Locale attributes. Each of
        /// those holds entries with Sku, Link, Name and Region attributes. A missing attribute
        /// makes .Value throw NullReferenceException during loading.
        /// </summary>
        private const string SKU_LINK_XML_PATH = "DYMO.LabelAPI.Resources.SkuLinks.xml";
        private const string dymoUri = "https://www.labelstore.example";

        private static EnumerableCollection<SkuOnlineLinkInfo> _allSkuLinkInfos;
        protected static EnumerableCollection<SkuOnlineLinkInfo> AllSkuLinkInfos
        {
            get
            {
                // The resource is loaded again whenever the cache is null or empty, so a resource
                // with no entries is re-read on every access.
                if (_allSkuLinkInfos == null || _allSkuLinkInfos.Count == 0)
                {
                    InitSkuLinkInfos();
                }
                return _allSkuLinkInfos;
            }
        }

        private static Dictionary<string, string> _storeIds;
        protected static Dictionary<string, string> StoreIds
        {
            get
            {
                // Filled with eight region-to-locale pairs on first access. Keys are region codes
                // such as "DE", and values are locales such as "de_DE".
                if (_storeIds == null || _storeIds.Count == 0)
                {
                    _storeIds = new Dictionary<string, string>();
                    _storeIds.Add("US", "en_US");
                    _storeIds.Add("BE", "nl_BE");
                    _storeIds.Add("CA", "en_CA");
                    _storeIds.Add("FR", "fr_FR");
                    _storeIds.Add("DE", "de_DE");
                    _storeIds.Add("NL", "nl_NL");
                    _storeIds.Add("AU", "en_AU");
                    _storeIds.Add("GB", "en_GB");
                }
                return _storeIds;
            }
        }

        private static void InitSkuLinkInfos()
        {
            XDocument doc;
            // The resource is looked up in the assembly that contains LabelInfoFactory, so the XML
            // must be embedded there.
            using (var stream = typeof(LabelInfoFactory).GetTypeInfo().Assembly.GetManifestResourceStream(SKU_LINK_XML_PATH))
            {
                doc = XDocument.Load(stream);
            }

            var linkInfos = new EnumerableCollection<SkuOnlineLinkInfo>();
            foreach (var child in doc.Root.Elements())
            {
                linkInfos.AddRange(LinkInfoFromXElement(child));
            }

            _allSkuLinkInfos = new EnumerableCollection<SkuOnlineLinkInfo>(linkInfos);
        }

        private static List<SkuOnlineLinkInfo> LinkInfoFromXElement(XElement element)
        {
            List<SkuOnlineLinkInfo> result = new List<SkuOnlineLinkInfo>();

            string country = element.Attribute("Country").Value;
            string locale = element.Attribute("Locale").Value;

            foreach (var child in element.Elements())
            {
                result.Add(new SkuOnlineLinkInfo(country, locale, child));
            }

            return result;
        }

        public static string GetAllSkuLinkInfos(string sku, string geoName, string searchTerm)
        {
            // Use US SKU if we can, we have provided US SKUs for most labels
            if (geoName == "US")
            {
                // This match checks only the SKU, not the entry's Country, so the first entry with
                // that SKU from any country is returned.
                var supportedLabel = AllSkuLinkInfos.FirstOrDefault(s => s.Sku == sku);
                if (supportedLabel != null)
                {
                    return supportedLabel.Link;
                }
            }

            // Geo defaults to GB if not found
            var localeName = StoreIds.First(s => s.Key == "GB").Value;

            // Use Geo if we can
            if (StoreIds.Any(s => s.Key == geoName))
            {
                localeName = StoreIds.First(s => s.Key == geoName).Value;
            }

            // If we have a search term to use, lets use that
            if (!string.IsNullOrEmpty(searchTerm))
            {
                // An empty or null search term skips the search URL and yields the home page for
                // the chosen locale.
                return GetSearchTermUrl(localeName, searchTerm);
            }

            // otherwise default to home page
            return $"{dymoUri}/{localeName}/home";
        }

        private static string GetSearchTermUrl(string localeName, string labelDescription)
        {
            // we need to take the product search string and replace the spaces with pluses
            var searchTermSplits = labelDescription.Split(' ');

            var searchTermPluses = new StringBuilder();
            foreach (var split in searchTermSplits)
            {
                // The check uses the builder's length, not the piece index. Example: "a  b" splits
                // into "a", "" and "b" and gives "a++b". A leading space, as in " a", gives just
                // "a", because the first piece is empty and no plus is added before the next one.
                if (searchTermPluses.Length > 0)
                {
                    searchTermPluses.Append("+");
                }
                searchTermPluses.Append(split);
            }

            return $"{dymoUri}/{localeName}/" +
                $"search?q={searchTermPluses}&search-button=&prefn1=DY_PRODUCT_TYPE&prefv1=Product&prefn2=DY_LOCAL&prefv2={localeName}";
        }
    }

    /// <summary>
    /// One link row from the XML. Country and Locale come from the parent element, and the other
    /// values come from the row's own attributes.
    /// </summary>
    public class SkuOnlineLinkInfo
    {
        public string Sku { get; internal set; }
        public string Link { get; internal set; }
        public string Name { get; internal set; }
        public string Locale { get; internal set; }
        public string Region { get; internal set; }
        public string Country { get; internal set; }

        /// <summary>
        /// Each of the four attributes read here must be present, or reading .Value throws.
        /// </summary>
        internal SkuOnlineLinkInfo(string country, string locale, XElement element)
        {
            Country = country;
            Locale = locale;
            Sku = element.Attribute("Sku").Value;
            Link = element.Attribute("Link").Value;
            Name = element.Attribute("Name").Value;
            Region = element.Attribute("Region").Value;
        }
    }
}
