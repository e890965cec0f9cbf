using System;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI.Interfaces;
using System.Collections.Generic;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Factory for creating label instances
    /// </summary>
    public static class LabelInfoFactory
    {
        //collection of all loaded label info instances
        private static EnumerableCollection<ILabelInfo<IPaperInfo>> _allLabelInfos;

        /// <summary>
        /// Xml file to load labelinfos from
        /// </summary>
        private const string LABEL_INFO_XML_PATH = "DYMO.LabelAPI.Resources.SKUs.xml";

        /// <summary>
        /// Constructor
        /// </summary>
        static LabelInfoFactory()
        {
            InitLabelInfos();
        }

        /// <summary>
        /// Returns a list of all label infos available
        /// </summary>
        /// <returns></returns>
        public static EnumerableCollection<ILabelInfo<IPaperInfo>> GetAllLabelInfos()
        {
            // After ClearLabelInfos the list is null, so the next call reloads the embedded XML
            // and the custom label infos.
            if (_allLabelInfos == null)
            {
                InitLabelInfos();
            }
            // A new collection is returned so callers can add or remove entries without changing
            // the cached list, but the label info objects themselves are shared.
            return new EnumerableCollection<ILabelInfo<IPaperInfo>>(_allLabelInfos);
        }

        /// <summary>
        /// Gets label info by name, eg. "30252 Address"
        /// </summary>
        /// <param name="labelName"></param>
        /// <returns></returns>
        public static ILabelInfo<IPaperInfo> GetLabelInfoByName(string labelName)
        {
            var labelInfo = GetAllLabelInfos().Cast<ILabelInfo<IPaperInfo>>().Where(info => info.Name.Equals(labelName)).FirstOrDefault();
            return labelInfo;
        }

        /// <summary>
        /// Gets label info by name and driver name, eg. "30252 Address" LabelWriterPrinter
        /// </summary>
        /// <param name="labelName"></param>
        /// <param name="driverName"></param>
        /// <returns></returns>
        public static ILabelInfo<IPaperInfo> GetLabelInfoByNameForPrinter(string labelName, string driverName)
        {
            var labelInfo = GetLabelInfosForPrinter(driverName).Cast<ILabelInfo<IPaperInfo>>().Where(info => info.Name.Equals(labelName)).FirstOrDefault();
            return labelInfo;
        }

        /// <summary>
        /// Filters label infos available using driver name as the identifier
        /// </summary>
        /// <param name="driverName"></param>
        /// <returns></returns>
        public static EnumerableCollection<ILabelInfo<IPaperInfo>> GetLabelInfosForPrinter(string driverName)
        {
            //get all papers for named printer
            var paperInfos = PaperInfoFactory.GetPaperInfosForPrinter(driverName);
            // Papers are matched by name only, so a label info is kept when its paper name appears
            // in the printer's paper list.
            var supportedPapers = paperInfos.Cast<IPaperInfo>().Select(paperInfo => paperInfo.Name).ToList();

            //create new list of label infos that fit the printer papers
            var retListLabelInfo = GetAllLabelInfos().Cast<ILabelInfo<IPaperInfo>>().Where(labelInfo => supportedPapers.Contains(labelInfo.PaperInfo.Name))
                .Select(labelInfo => (ILabelInfo<IPaperInfo>)typeof(object).GetTypeInfo().GetDeclaredMethod("MemberwiseClone").Invoke(labelInfo, null)).ToList();

            //replace paper info instances with the ones directly pulled from the printer
            foreach (ILabelInfo<IPaperInfo> li in retListLabelInfo)
            {
                // Shallow copies of the stored label infos are changed by reflection, so the shared
                // list keeps its original paper info and driver name.
                li.GetType().GetRuntimeProperty("PaperInfo").SetValue(li, paperInfos.Where(p => { return p.Name == li.PaperInfo.Name; }).FirstOrDefault());
                // replace initial driver name
                li.GetType().GetRuntimeProperty("DriverName").SetValue(li, driverName);
            }

            return new EnumerableCollection<ILabelInfo<IPaperInfo>>(retListLabelInfo);
        }

        /// <summary>
        /// Filters label infos available using driver name as the identifier, plus region
        /// </summary>
        /// <param name="driverName"></param>
        /// <param name="region"></param>
        /// <returns></returns>
        public static EnumerableCollection<ILabelInfo<IPaperInfo>> GetLabelInfosForPrinter(string driverName, EDYMO_Region region)
        {
            // Global label infos are included for every region as well as those for the requested
            // region.
            var labelInfosAll = GetLabelInfosForPrinter(driverName).Cast<ILabelInfo<IPaperInfo>>().Where(li => li.Region == region || li.Region == EDYMO_Region.Global).ToList();

            //return final new collection
            return new EnumerableCollection<ILabelInfo<IPaperInfo>>(labelInfosAll);
        }

        /// <summary>
        /// Label infos for the printer in the current region (plus the global ones)
        /// </summary>
        public static EnumerableCollection<ILabelInfo<IPaperInfo>> GetRegionableLabelInfosForPrinter(string driverName)
        {
            return GetLabelInfosForPrinter(driverName, DYMORegionHelper.CurrentRegion);
        }

        /// <summary>
        /// Label info of the SKU for the printer in the current region, null if the SKU is not sold there
        /// </summary>
        public static ILabelInfo<IPaperInfo> GetRegionableLabelInfoForPrinterBySKU(string driverName, string sku)
        {
            return GetRegionableLabelInfosForPrinter(driverName).FirstOrDefault(li => li.SKU == sku);
        }

        /// <summary>
        /// True when the SKU is known for the printer in any region
        /// </summary>
        public static bool IsSkuFoundForPrinterRegionWide(string driverName, string sku)
        {
            return GetLabelInfosForPrinter(driverName).Any(li => li.SKU == sku);
        }

        /// <summary>
        /// True when the SKU is sold for the printer in the given region
        /// </summary>
        public static bool IsSkuCompatibleWithRegion(string driverName, string sku, EDYMO_Region region)
        {
            return GetLabelInfosForPrinter(driverName, region).Any(li => li.SKU == sku);
        }

        /// <summary>
        /// Reset the _allLabelInfos field so that the labels are loaded again when GetAllLabelInfos is called
        /// </summary>
        internal static void ClearLabelInfos()
        {
            _allLabelInfos = null;
        }

        /// <summary>
        /// Read label infos from XML embedded resource file
        /// </summary>
        private static void InitLabelInfos()
        {
            XDocument doc;

            // The SKU list is an embedded resource in this assembly, so the resource name must
            // match its namespace and path.
            using (var stream = typeof(LabelInfoFactory).GetTypeInfo().Assembly.GetManifestResourceStream(LABEL_INFO_XML_PATH))
            {
                doc = XDocument.Load(stream);
            }
            _allLabelInfos = new EnumerableCollection<ILabelInfo<IPaperInfo>>(
                doc.Root.Elements().Select(item => LabelInfoFromXElement(item)).ToList()
                );

            // Add custom label infos
            if (CustomLabelInfoFactory.Instance.CustomLabelInfos != null)
            {
                _allLabelInfos.AddRange(CustomLabelInfoFactory.Instance.CustomLabelInfos);
            }

        }
        private static ILabelInfo<IPaperInfo> LabelInfoFromXElement(XElement element)
        {
            // Every root element other than DieCutSKU is read as continuous stock.
            if (element.Name == "DieCutSKU")
            {
                return new DieCutLabelInfo(element);
            }
            return new ContinuousLabelInfo(element);
        }
    }
}
