/*
 * Keeps a short, most-recent-first list of label infos, capped separately for each paper platform,
 * and saves it to XML as label names only. Loading rebuilds each entry by looking its name up for
 * the current printer's driver, so a current printer must be set before deserializing.
 */
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
    /// <summary>
    /// Collection of recently seen label info objects
    /// </summary>
    public class RecentLabelInfoCollection : EnumerableCollection<ILabelInfo<IPaperInfo>>, IDYMOXMLSerializable
    {
        #region Constants
        private const string XMLROOT = "XmlRoot";
        private const string ITEM = "Item";

        /// <summary>
        /// Limit applies to each platform, not to the whole list.
        /// </summary>
        private const int MAXITEMS = 3;

        #endregion

        #region Members
        private IPrinterService _printService;
        #endregion
        
        /// <summary>
        /// The PrinterService
        /// </summary>
        protected IPrinterService PrinterService
        {
            get { return _printService ?? (_printService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>().Value); }
        }

        /// <summary>
        /// Adds the labelInfo to RecentLabelInfos and ensures to keep only the most recent items
        /// </summary>
        public new void Add(ILabelInfo<IPaperInfo> labelInfo)
        {
            // Re-adding an existing item moves it to the front instead of duplicating it.
            if (IndexOf(labelInfo) >= 0)
            {
                Remove(labelInfo);    
            }
            // Example: with three items of the same platform present, the last (oldest) one of
            // that platform is removed before the new one is inserted; items of other platforms
            // are untouched.
            if (this.Count(li => li.PaperInfo.Platform == labelInfo.PaperInfo.Platform) >= MAXITEMS)
            {
                Remove(this.Last(li => li.PaperInfo.Platform == labelInfo.PaperInfo.Platform));
            }
            base.Insert(0, labelInfo);
            
        }

        public void Deserialize(XmlReader reader)
        {
            reader.MoveToContent();
            // An empty root element has no end tag, so ReadEndElement must be skipped in that
            // case.
            bool isEmptyRoot = reader.IsEmptyElement;
            reader.ReadStartElement(XMLROOT);
            while (reader.Name.Equals(ITEM))
            {
                // Names that do not resolve for the current driver are dropped. base.Add appends
                // in stored order and bypasses the cap and reordering done in Add.
                ILabelInfo<IPaperInfo> labelInfo = LabelInfoFactory.GetLabelInfoByNameForPrinter(reader.ReadElementContentAsString(), PrinterService.CurrentPrinter.DriverName);
                if (labelInfo != null)
                {
                    base.Add(labelInfo);   
                }
            }
            if (!isEmptyRoot)
            {
                reader.ReadEndElement();
            }
        }

        public void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(XMLROOT);
            foreach (ILabelInfo<IPaperInfo> labelInfo in this)
            {
                // Only the name is written; Deserialize resolves it again for the current printer.
                writer.WriteElementString(ITEM, labelInfo.Name);
            }
            writer.WriteEndElement();
        }
    }
}
