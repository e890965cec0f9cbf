/*
 * Builds a catalog of cassette descriptions from the CassetteInfo.xml resource embedded in this
 * assembly, keyed by each entry's LabelID. Each XML entry is turned into a CassetteInfo value
 * holding parsed enums, a width, localized size texts, an optional image, two brushes and five SKU
 * strings. The dictionary fills itself in its constructor, so the shared instance and any instance
 * made with new parse the whole resource. A repeated LabelID makes Add throw, which stops loading.
 */
using System;
using System.Collections.Generic;
using System.Printing;
using System.Xml;
using DYMO.Common;
using System.Windows.Media;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// Display and rendering data for one cassette; because SKUs is a list reference, copies of
    /// this struct share the same list.
    /// </summary>
    public struct CassetteInfo
    {
        public CassetteInfo(ELabelMaterial material, ELabelLayoutType type, PaperOrientation orientation, double width, string english, string metric, ImageSource imgSource, Brush hightlightBrush, Brush warningBrush, ELabelWidth labelWidth, ELabelColors labelColors)
        {
            Material = material;
            Type = type;
            DefaultOrientation = orientation;
            CassetteWidth = width;
            // Starts empty so LoadFromXml can append the SKUs after construction.
            SKUs = new List<string>();
            DisplaySizeMetric = metric;
            DisplaySizeEnglish = english;
            LabelImageSource = imgSource;
            HighlightBrush = hightlightBrush;
            WarningBrush = warningBrush;
            LabelWidth = labelWidth;
            LabelColors = labelColors;
        }

        public string DisplaySizeMetric;
        public string DisplaySizeEnglish;
        public ELabelMaterial Material;
        public ELabelLayoutType Type;
        public PaperOrientation DefaultOrientation;
        public double CassetteWidth;
        public List<string> SKUs;
        public ImageSource LabelImageSource;
        public Brush HighlightBrush;
        public Brush WarningBrush;
        public ELabelWidth LabelWidth;
        public ELabelColors LabelColors;
    }

    public class CassetteInfoDictionary : System.Collections.Generic.Dictionary<string, CassetteInfo>
    {
        private static CassetteInfoDictionary _instance;

        /// <summary>
        /// Created on first access and returned unchanged on every later call.
        /// </summary>
        public static CassetteInfoDictionary instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CassetteInfoDictionary();
                }
                return _instance;
            }
        }

        public CassetteInfoDictionary() { LoadFromXml(); }

        private void LoadFromXml()
        {
            // Base pack URI for the images; each entry's ImageName is appended to it.
            string path = "pack://application:,,,/DYMO.CALROREX.Runtime;component/Resources/CassetteImages/";
            XmlDocument doc = new XmlDocument();
            doc.Load(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("DYMO.CALROREX.Runtime.Resources.CassetteInfo.xml"));
            // The DisplaySize attribute values are keys into this resource set, not the shown
            // text.
            var resourceManager = new System.Resources.ResourceManager(typeof(Resources.CassetteInfoLoc));
            var collection = doc.SelectNodes("CassetteInfoCollection/CassetteInfo");
            // Reading is positional: the first child node of each entry carries the descriptive
            // attributes and the second the SKUs. A missing attribute or an enum name that
            // Enum.Parse does not recognise throws and stops loading.
            foreach (XmlNode node in collection)
            {
                // Get CassetteInfo Items
                ELabelMaterial labelMaterial = (ELabelMaterial)Enum.Parse(typeof(ELabelMaterial), node.ChildNodes[0].Attributes["LabelMaterial"].Value);
                ELabelLayoutType labelLayout = (ELabelLayoutType)Enum.Parse(typeof(ELabelLayoutType), node.ChildNodes[0].Attributes["LabelType"].Value);
                PaperOrientation defOrientation = (PaperOrientation)Enum.Parse(typeof(PaperOrientation), node.ChildNodes[0].Attributes["DefaultOrientation"].Value);
                double cassetteWidth = 0;
                // The width is parsed inside a ScopeUSLocale scope with
                // XmlSerializer.XmlNumberFormatInfo, so the text is not read with the caller's
                // culture.
                using(new ScopeUSLocale())
                {
                    cassetteWidth = double.Parse(node.ChildNodes[0].Attributes["CassetteWidth"].Value, XmlSerializer.XmlNumberFormatInfo);
                }
                string labelSizeMetric = node.ChildNodes[0].Attributes["DisplaySizeMetric"].Value;
                labelSizeMetric = resourceManager.GetString(labelSizeMetric);
                string labelSizeEnglish = node.ChildNodes[0].Attributes["DisplaySizeEnglish"].Value;
                labelSizeEnglish = resourceManager.GetString(labelSizeEnglish);

                string imageName = node.ChildNodes[0].Attributes["ImageName"].Value;
                ImageSource imgSource = null;
                // An empty ImageName leaves the image null instead of trying to load it.
                if (imageName != "")
                {
                    // Registers the pack scheme if it is not known yet, so the Uri constructor
                    // below can parse the pack address.
                    if (!UriParser.IsKnownScheme("pack"))
                    {
                        UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
                    }

                    imgSource = ImageObject.LoadImageFromStream(System.Windows.Application.GetResourceStream(new Uri(path + imageName)).Stream);
                }

                // ColorConverter accepts either a named color or a hex string such as "#FFFF0000".
                var highlightColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(node.ChildNodes[0].Attributes["HighlightBrushColor"].Value);
                Brush highlightBrush = new SolidColorBrush(highlightColor);

                var warningColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(node.ChildNodes[0].Attributes["WarningBrushColor"].Value);
                Brush warningBrush = new SolidColorBrush(warningColor);

                ELabelWidth width = (ELabelWidth)Enum.Parse(typeof(ELabelWidth), node.ChildNodes[0].Attributes["LabelWidth"].Value);

                ELabelColors colors = (ELabelColors)Enum.Parse(typeof(ELabelColors), node.ChildNodes[0].Attributes["LabelColors"].Value);                    

                // The English text comes before the metric one, matching the constructor's
                // parameter order.
                CassetteInfo item = new CassetteInfo(labelMaterial, labelLayout, defOrientation, cassetteWidth, labelSizeEnglish, labelSizeMetric, imgSource, highlightBrush, warningBrush, width, colors);

                // Add Skus
                item.SKUs.Add(node.ChildNodes[1].Attributes["SKU_Dymo"].Value);
                // The SKUs are appended in a fixed order, the SKU_Dymo attribute first and then
                // SKU_3M_0 to SKU_3M_3, so each index in SKUs means the same source for every
                // cassette.
                item.SKUs.Add(node.ChildNodes[1].Attributes["SKU_3M_0"].Value);
                item.SKUs.Add(node.ChildNodes[1].Attributes["SKU_3M_1"].Value);
                item.SKUs.Add(node.ChildNodes[1].Attributes["SKU_3M_2"].Value);
                item.SKUs.Add(node.ChildNodes[1].Attributes["SKU_3M_3"].Value);

                // Add to Dictionary
                Add(node.ChildNodes[0].Attributes["LabelID"].Value, item);
            }
        }
    }
}
