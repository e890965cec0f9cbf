/*
 * Builds a lookup of sheet label layouts keyed by SKU from an XML resource embedded in the
 * executing assembly. The static property creates one shared dictionary on first access, and every
 * construction loads all entries at once. Each record's child elements are read by position, with
 * numbers parsed under a fixed format. Two text fields are resolved through a resource manager
 * before the entry is stored.
 */
using System;
using System.Collections.Generic;
using DYMO.Common;
using System.Xml;
using System.Resources;
using System.Reflection;
using DYMO.CALROREX.Runtime.Resources;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// Dictionary of SheetLabelInfos. The key is SKU 
    /// </summary>
    public class SheetLabelInfoDictionary : Dictionary<string, SheetLabelInfo>
    {
        /// <summary>
        /// Backing field for the shared instance; it stays null until the property is first read.
        /// </summary>
        private static SheetLabelInfoDictionary _instance;
        public static SheetLabelInfoDictionary instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SheetLabelInfoDictionary();
                }
                return _instance;
            }
        }

        public SheetLabelInfoDictionary()
        {
            LoadFromXml();
        }

        /// <summary>
        /// Load  the collection from XML at startup
        /// </summary>
        private void LoadFromXml()
        {
            XmlDocument xmlDoc = new XmlDocument();
            // The manifest name must match the embedded resource exactly, including the namespace
            // prefix.
            xmlDoc.Load(Assembly.GetExecutingAssembly().GetManifestResourceStream("DYMO.CALROREX.Runtime.Resources.SheetLabelInfo.xml"));

            //Get all SheetLabelInfo
            XmlNodeList xmlChildSheetLabels = xmlDoc.SelectNodes("SheetLabelInfoCollection/SheetLabelInfo");
            // Fields are taken by child index, so element order in the XML is the contract: SKU
            // first, description at 13 and visible campaign title at 14.
            foreach (XmlNode node in xmlChildSheetLabels)
            {
                XmlElement xmlNodeElement = (XmlElement)node;
                //Get the Sheet properties values
                string sku = ((XmlElement)xmlNodeElement.ChildNodes[0]).InnerText;
                string mediaType = ((XmlElement)xmlNodeElement.ChildNodes[1]).InnerText;
                string descriptionKey = ((XmlElement)xmlNodeElement.ChildNodes[2]).InnerText;
                // A non-integer value throws FormatException and stops the whole load.
                int numberPerRow = Int32.Parse(((XmlElement)xmlNodeElement.ChildNodes[3]).InnerText);
                int numberOfRows = Int32.Parse(((XmlElement)xmlNodeElement.ChildNodes[4]).InnerText);
                double pageWidth;
                double pageHeight;
                double topMargin;
                double leftMargin;
                double labelWidth;
                double labelHeight;
                double labelVPitch;
                // The numbers are parsed inside the locale scope with an explicit number format,
                // so the decimal separator does not depend on the user's culture.
                using (new ScopeUSLocale())
                {
                    pageWidth = Double.Parse(((XmlElement)xmlNodeElement.ChildNodes[5]).InnerText, XmlSerializer.XmlNumberFormatInfo);
                    pageHeight = Double.Parse(((XmlElement)xmlNodeElement.ChildNodes[6]).InnerText, XmlSerializer.XmlNumberFormatInfo);
                    topMargin = Double.Parse(((XmlElement)xmlNodeElement.ChildNodes[7]).InnerText, XmlSerializer.XmlNumberFormatInfo);
                    leftMargin = Double.Parse(((XmlElement)xmlNodeElement.ChildNodes[8]).InnerText, XmlSerializer.XmlNumberFormatInfo);
                    labelWidth = Double.Parse(((XmlElement)xmlNodeElement.ChildNodes[9]).InnerText, XmlSerializer.XmlNumberFormatInfo);
                    labelHeight = Double.Parse(((XmlElement)xmlNodeElement.ChildNodes[10]).InnerText, XmlSerializer.XmlNumberFormatInfo);
                    labelVPitch = Double.Parse(((XmlElement)xmlNodeElement.ChildNodes[11]).InnerText, XmlSerializer.XmlNumberFormatInfo);
                }

                // Enum.Parse is case-sensitive here and throws ArgumentException if the text is
                // not an ELabelWidth member name.
                ELabelWidth szLabel = (ELabelWidth)Enum.Parse(typeof(ELabelWidth), ((XmlElement)xmlNodeElement.ChildNodes[12]).InnerText);
                string visibleCampaignTitle = ((XmlElement)xmlNodeElement.ChildNodes[14]).InnerText;
                string description = ((XmlElement)xmlNodeElement.ChildNodes[13]).InnerText;

                ResourceManager resourceManager = new ResourceManager(typeof(CassetteInfoLoc));
                // ResourceManager.GetString returns null for a key with no resource, so the stored
                // text can be null.
                string localizedDescription = resourceManager.GetString(description);
                string localizedVisibleCampaignLine = resourceManager.GetString(visibleCampaignTitle);
                // Argument order differs from XML order: rows comes before per-row, and left
                // margin before top margin.
                SheetLabelInfo sheetInfo = new SheetLabelInfo(sku, 
                    mediaType, 
                    descriptionKey, 
                    numberOfRows, 
                    numberPerRow, 
                    pageWidth, 
                    pageHeight, 
                    leftMargin, 
                    topMargin, 
                    labelWidth, 
                    labelHeight, 
                    labelVPitch, 
                    szLabel, 
                    localizedDescription, 
                    localizedVisibleCampaignLine);
                // Add throws on a duplicate SKU, so each SKU must appear once in the XML.
                this.Add(sku, sheetInfo);

            }
        }
    };
}
