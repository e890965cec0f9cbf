/*
 * Builds the label catalog from XML. LabelInfos loads the embedded Labels.xml resource. It reads
 * each Category element into a LabelCategoryInfo, and each LabelType element into a LabelInfo
 * paired with a runtime label info looked up by the element's Id. When a custom labels path names
 * an existing file, that file is validated against the embedded CustomLabels.xsd, turned into
 * LabelInfo objects in the "Custom" category and inserted ahead of the built-in labels. LabelInfo
 * reads names, thumbnail, orientation, UI sizes, categories and variations through XmlRetriever,
 * and its GetNames is reused for category names and variation colors.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using NoCoverage = DYMO.Common.NoCoverageAttribute;
using XmlRetriever = DYMO.CALROREX.Runtime.XmlRetriever;

namespace DYMO.CALROREX
{
    /// <summary>
    /// One selectable label type, holding localized names, UI sizes per measurement unit and market
    /// region, purchasable variations, category ids and the runtime label info it wraps.
    /// </summary>
    public class LabelInfo
    {
        /// <summary>
        /// Element names read under a label entry. LabelInfos also uses DefaultOrientation when it
        /// builds custom labels.
        /// </summary>
        internal static class Tags
        {
            internal const string CategoryId = "CategoryId";
            internal const string PartNumber = "PartNumber";
            internal const string PartNumberId = "PartNumberId";
            internal const string UiSize = "UISize";
            internal const string DefaultOrientation = "DefaultOrientation";
            internal const string Regions = "Regions";
            internal const string Names = "Names";
            internal const string LabelsPerRoll = "LabelsPerRoll";
            internal const string LabelVariation = "LabelVariation";
            internal const string RollsPerBox = "RollsPerBox";
            internal const string Material = "Material";
            internal const string Color = "Color";
            internal const string Thumbnail = "Thumbnail";
            internal const string BuyLinkEnabled = "BuyLinkEnabled";
        }

        /// <summary>
        /// Attribute names read on UI size and part number elements.
        /// </summary>
        internal static class Attrs
        {
            internal const string Width = "Width";
            internal const string Height = "Height";
            internal const string MarketRegion = "MarketRegion";
        }

        public ImmutableDictionary<string, string> Names
        {
            get { return _names; }
        }

        public string ThumbnailResource
        {
            get { return _thumbnailResource; }
        }

        public IEnumerable<LabelVariation> Variations
        {
            get { return _variations; }
        }

        public IEnumerable<string> Categories
        {
            get { return _categories; }
        }

        public DYMO.CALROREX.Runtime.LabelInfo Info
        {
            get { return _labelInfo; }
        }

        /// <summary>
        /// Recomputed on every get from the names dictionary and the culture currently in the
        /// settings, so it follows culture changes without being rebuilt.
        /// </summary>
        public string Name
        {
            get { return Tools.GetCultureSpecificName(_names, Properties.Settings.Default.CurrentCulture); }
        }

        public PaperOrientation DefaultOrientation
        {
            get
            {
                return _defaultOrientation;
            }
        }

        public IEnumerable<UiSize> UiSizes
        {
            get { return _uiSizes; }
        }

        /// <summary>
        /// Returns the first entry whose units match and whose market region L10n.IsIncluded
        /// accepts, so the order of entries in the XML decides which wins when several match.
        /// Returns null if none matches.
        /// </summary>
        public UiSize GetUiSize(UIMeasurementUnits measurementUnits)
        {
            return _uiSizes
                .FirstOrDefault(s => s.UIMeasurementUnits == measurementUnits &&
                                     L10n.IsIncluded(s.MarketRegion));
        }

        /// <summary>
        /// True for any label with no variations. Custom labels are built with null variations,
        /// which the internal constructor turns into an empty list.
        /// </summary>
        public bool IsCustom
        {
            get { return _variations.Count == 0; }
        }

        /// <summary>
        /// Used for custom labels. Null UI sizes or variations become empty lists, and the label
        /// belongs to exactly the one given category.
        /// </summary>
        internal LabelInfo(
            DYMO.CALROREX.Runtime.LabelInfo labelInfo,
            string categoryId,
            ImmutableDictionary<string, string> names,
            IEnumerable<UiSize> uiSizes, IEnumerable<LabelVariation> variations,
            PaperOrientation defaultOrientation,
            string thumbnailResource)
        {
            _labelInfo = labelInfo;
            _thumbnailResource = thumbnailResource;
            // Copies the sequence into a new list, so the label does not hold on to the caller's
            // collection.
            _uiSizes = uiSizes != null ? new List<UiSize>(uiSizes) : new List<UiSize>();

            _defaultOrientation = defaultOrientation;
            _variations = variations == null ? new List<LabelVariation>() : new List<LabelVariation>(variations);
            _names = names;
            _categories = new List<string>(new[] { categoryId });
        }

        /// <summary>
        /// Reads a LabelType element. The runtime info is supplied by the caller, and everything
        /// else comes from the element's children.
        /// </summary>
        public LabelInfo(XmlRetriever xmlRetriever, DYMO.CALROREX.Runtime.LabelInfo labelInfo)
        {
            _labelInfo = labelInfo;
            _defaultOrientation = xmlRetriever.AsEnum<PaperOrientation>(Tags.DefaultOrientation);

            _names = GetNames(xmlRetriever.Root[Tags.Names]);
            _thumbnailResource = xmlRetriever.AsString(Tags.Thumbnail, string.Empty);
            _variations = GetVariations(xmlRetriever);
            _uiSizes = GetUiSizes(xmlRetriever.Root[Tags.UiSize]);

            // CategoryId may list several ids separated by commas. For example, "Address,
            // Shipping,," yields ["Address", "Shipping"]. A missing tag yields an empty list.
            var strings = xmlRetriever.AsString(Tags.CategoryId, string.Empty).Split(',');

            _categories = strings.Select(c => c.Trim()).Where(c => !String.IsNullOrWhiteSpace(c)).ToList();
        }

        /// <summary>
        /// Maps each child element's name to its inner text. For example,
        /// &lt;Names&gt;&lt;en&gt;Address&lt;/en&gt;&lt;fr&gt;Adresse&lt;/fr&gt;&lt;/Names&gt;
        /// gives {en: Address, fr: Adresse}. Non-element children are skipped, a repeated element
        /// name keeps the last text, and a null element gives the empty dictionary.
        /// </summary>
        public static ImmutableDictionary<string, string> GetNames(XmlNode element)
        {
            if (element == null)
            {
                return ImmutableDictionary<string, string>.Empty;
            }

            var names = new Dictionary<string, string>();

            for (XmlNode node = element.FirstChild; node != null; node = node.NextSibling)
            {
                var elem = node as XmlElement;
                if (elem != null)
                {
                    names[elem.Name] = elem.InnerText;
                }
            }

            return new ImmutableDictionary<string, string>(names);
        }

        /// <summary>
        /// Each child's element name is parsed case-insensitively as a UIMeasurementUnits value,
        /// and the market region defaults to All when the attribute is absent. Width and Height
        /// stay as unparsed strings. Returns null, not an empty list, when there is no UISize
        /// element.
        /// </summary>
        private static List<UiSize> GetUiSizes(XmlNode element)
        {
            if (element == null)
            {
                return null;
            }

            var uiSizes = new List<UiSize>();
            for (XmlNode child = element.FirstChild; child != null; child = child.NextSibling)
            {
                var uiType = (UIMeasurementUnits)Enum.Parse(typeof(UIMeasurementUnits),
                                                            child.Name, true);
                var marketRegion = MarketRegion.All;
                if (child.Attributes[Attrs.MarketRegion] != null)
                {
                    marketRegion = (MarketRegion)Enum.Parse(typeof(MarketRegion),
                                                                child.Attributes[Attrs.MarketRegion].Value, true);
                }

                uiSizes.Add(new UiSize(
                    child.Attributes[Attrs.Width].Value,
                    child.Attributes[Attrs.Height].Value,
                    marketRegion,
                    uiType));
            }

            return uiSizes;
        }

        /// <summary>
        /// Selects only the direct LabelVariation children of the label element. Each one is read
        /// through a child XmlRetriever that is given the parent retriever.
        /// </summary>
        private static List<LabelVariation> GetVariations(XmlRetriever retriever)
        {
            var variations = new List<LabelVariation>();
            var variationNodes = retriever.Root.SelectNodes(Tags.LabelVariation);
            if (variationNodes != null)
            {
                foreach (XmlElement variationNode in variationNodes)
                {
                    variations.Add(GetVariation(new XmlRetriever(variationNode, retriever)));
                }
            }
            return variations;
        }

        /// <summary>
        /// Keeps only PartNumber children, in document order. A part number without a MarketRegion
        /// attribute applies to All.
        /// </summary>
        private static List<PartNumberInfo> GetPartNumbers(XmlNode labelVariationElem)
        {
            if (labelVariationElem == null)
            {
                return null;
            }

            var partNumbers = new List<PartNumberInfo>();

            for (XmlNode child = labelVariationElem.FirstChild; child != null; child = child.NextSibling)
            {
                if (child.Name == Tags.PartNumber)
                {
                    var marketRegion = MarketRegion.All;
                    if (child.Attributes[Attrs.MarketRegion] != null)
                    {
                        marketRegion = (MarketRegion)Enum.Parse(typeof(MarketRegion),
                                                                child.Attributes[Attrs.MarketRegion].Value, true);
                    }

                    partNumbers.Add(new PartNumberInfo(child.InnerText, marketRegion));
                }
            }
            return partNumbers;
        }

        private static LabelVariation GetVariation(XmlRetriever xmlRetriever)
        {
            var partNumbers = GetPartNumbers(xmlRetriever.Root);
            var partNumberId = xmlRetriever.AsString(Tags.PartNumberId, "");

            // When there is no partNumber id, just use the first part number as part number id.
            if (string.IsNullOrEmpty(partNumberId) && partNumbers.Count > 0)
            {
                partNumberId = partNumbers[0].PartNumber;
            }

            // Defaults when a tag is absent: regions All, material Adhesive and, below, buy link
            // enabled.
            var marketRegions = xmlRetriever.AsEnum(Tags.Regions, MarketRegion.All);

            // Read without defaults and kept as strings, not numbers.
            var labelsPerRoll = xmlRetriever.AsString(Tags.LabelsPerRoll);
            var rollsPerBox = xmlRetriever.AsString(Tags.RollsPerBox);
            var material = xmlRetriever.AsEnum(Tags.Material, MaterialType.Adhesive);

            // Color uses the same culture-keyed layout as Names, so a variation's color is
            // localized like a label name.
            var partColors = GetNames(xmlRetriever.Root[Tags.Color]);
            var isBuyLinkEnabled = xmlRetriever.AsBool(Tags.BuyLinkEnabled, true); 

            return new LabelVariation(partNumbers, partNumberId,
                                      marketRegions, labelsPerRoll, rollsPerBox,
                                      material, partColors, isBuyLinkEnabled);
        }

        private readonly DYMO.CALROREX.Runtime.LabelInfo _labelInfo;
        private readonly string _thumbnailResource;
        private readonly List<UiSize> _uiSizes;
        private readonly List<LabelVariation> _variations;
        private readonly ImmutableDictionary<string, string> _names;
        private readonly List<string> _categories;
        private readonly PaperOrientation _defaultOrientation;
    }

    /// <summary>
    /// Category read from a Category element: an Id, a Group enum value and localized names.
    /// </summary>
    [@NoCoverage]
    public class LabelCategoryInfo
    {
        private static class Tags
        {
            internal const string Id = "Id";
            internal const string Names = "Names";
            internal const string Group = "Group";
        }

        public string CategoryId
        {
            get { return _categoryId; }
        }

        public LabelCategoryGroup CategoryGroup
        {
            get { return _categoryGroup; }
        }

        public IDictionary<string, string> Names
        {
            get { return _names; }
        }

        public string Name
        {
            get  { return Tools.GetCultureSpecificName(_names, Properties.Settings.Default.CurrentCulture); }
        }

        public LabelCategoryInfo(string categoryId, LabelCategoryGroup categoryGroup,
                                 IEnumerable<KeyValuePair<string, string>> names)
        {
            _categoryId = categoryId;
            _categoryGroup = categoryGroup;
            // The names are copied into an immutable dictionary, so later changes to the source do
            // not affect the category.
            _names = new ImmutableDictionary<string, string>(names);
        }

        public LabelCategoryInfo(XmlRetriever xmlRetriever)
        {
            _categoryId = xmlRetriever.AsString(Tags.Id);
            _categoryGroup = xmlRetriever.AsEnum<LabelCategoryGroup>(Tags.Group);

            // Reuses the label name parser, so a category without a Names element gets an empty
            // dictionary.
            _names = LabelInfo.GetNames(xmlRetriever.Root[Tags.Names]);
        }

        private readonly string _categoryId;
        private readonly LabelCategoryGroup _categoryGroup;
        private readonly ImmutableDictionary<string, string> _names;
    }

    public class LabelInfos
    {
        /// <summary>
        /// Factory that turns a label element's retriever into a runtime label info, either die-cut
        /// or continuous.
        /// </summary>
        private delegate DYMO.CALROREX.Runtime.LabelInfo RuntimeLabelInfoCreator(XmlRetriever xmlRetriver);

        public const string CustomCategoryId = "Custom";

        public IEnumerable<LabelInfo> Infos
        {
            get
            {
                return _labelInfos;
            }
        }

        public List<LabelCategoryInfo> Categories
        {
            get { return _categories; }
        }

        /// <summary>
        /// Built-in labels are loaded first and custom labels are then inserted before them.
        /// Failures while loading Labels.xml are not caught here, unlike failures in the custom
        /// file.
        /// </summary>
        public LabelInfos(string customLabelsPath)
        {
            var doc = new XmlDocument();

            doc.Load(App.GetResourceStream("Resources/Labels.xml").Stream);
            
            _labelInfos = new List<LabelInfo>();
            _categories = new List<LabelCategoryInfo>();

            LoadFromXml(doc);

            if (!String.IsNullOrEmpty(customLabelsPath))
            {
                LoadCustomLabels(customLabelsPath);
            }
        }

        /// <summary>
        /// A missing file is silently ignored. Any exception from loading, schema validation,
        /// parsing or the id check is caught and traced, and because labels are only inserted after
        /// every check passes, a bad file adds no custom labels at all.
        /// </summary>
        private void LoadCustomLabels(string customLabelsPath)
        {
            if (!File.Exists(customLabelsPath))
                return;

            try
            {
                var customLabelsDoc = new XmlDocument();

                Tools.LoadXmlFromFile(customLabelsDoc, customLabelsPath);

                var schema = XmlSchema.Read(App.GetResourceStream("Resources/CustomLabels.xsd").Stream, null);
                customLabelsDoc.Schemas.Add(schema);

                // The handler throws on the first validation event, warning or error. The message
                // carries the line and position, and the outer catch then logs it.
                customLabelsDoc.Validate((sender, e) =>
                                             {
                                                 var message = string.Format(Strings.LabelInfos_LabelValidationError,
                                                                             e.Exception.LineNumber,
                                                                             e.Exception.LinePosition, e.Message);
                                                 
                                                 throw new Exception(message, e.Exception);
                                             });

                LoadCustomLabels(customLabelsDoc.DocumentElement);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("Error while loading custom labels from '{0}': {1}",
                                       customLabelsPath,
                                       DYMO.CALROREX.Runtime.ExceptionUtils.GetExceptionTraceInfo(ex));
            }
        }

        /// <summary>
        /// The number format uses "." as the decimal separator and no group separator, so a value
        /// such as "2.3125" parses the same in every culture. Die-cut labels come before continuous
        /// ones in the result.
        /// </summary>
        private void LoadCustomLabels(XmlNode doc)
        {
            var numberFormatInfo = new NumberFormatInfo();
            numberFormatInfo.NumberGroupSeparator = string.Empty;
            numberFormatInfo.NumberDecimalSeparator = ".";

            var dieCutLabels = LoadCustomLabels(doc, numberFormatInfo, "DieCutLabel",
                                                    r => new DYMO.CALROREX.Runtime.DieCutLabelInfo(r));

            var continousLabels = LoadCustomLabels(doc, numberFormatInfo, "ContinuousLabel",
                              r => new DYMO.CALROREX.Runtime.ContinuousLabelInfo(r));

            var labels = new List<LabelInfo>(dieCutLabels);
            foreach (LabelInfo continuousLabel in continousLabels)
            {
                labels.Add(continuousLabel);
            }

            ValidateCustomLabels(labels);
            // Inserting at index 0 puts custom labels ahead of the built-in ones in Infos, so
            // LabelInfoById returns a custom label first if ids collide.
            _labelInfos.InsertRange(0, labels);
        }

        /// <summary>
        /// Rejects the whole batch if any custom label id starts with an uppercase letter. An empty
        /// id makes Id[0] throw, which the caller's catch also handles.
        /// </summary>
        private static void ValidateCustomLabels(IEnumerable<LabelInfo> labels)
        {
            foreach (var label in labels)
            {
                if (Char.IsUpper(label.Info.Id[0]))
                {
                    throw new CalrorexException(string.Format(Strings.LabelInfos_InvalidCustomLabelId, label.Info.Id), null);
                }
            }
        }

        /// <summary>
        /// Each matching element becomes a Custom-category label. Its only name is "en", taken from
        /// the Name tag, it has no variations and its thumbnail is empty. The single UISize width
        /// and height are reused unchanged for both the Inch and the Mm entries.
        /// </summary>
        private static List<LabelInfo> LoadCustomLabels(XmlNode root,
                                                        IFormatProvider numberFormatInfo, string labelSubTagName,
                                                        RuntimeLabelInfoCreator runtimeLabelInfoCreator)
        {
            var infos = new List<LabelInfo>();

            // Relative XPath, so only direct children of the root with the given tag name are
            // selected.
            var customLabelNodes = root.SelectNodes(labelSubTagName);
            foreach (XmlElement customLabelNode in customLabelNodes)
            {
                var xmlRetriever = new XmlRetriever(
                                                customLabelNode, numberFormatInfo, null);
                var dcli = runtimeLabelInfoCreator(xmlRetriever);
                var info = new LabelInfo(dcli, CustomCategoryId,
                                         new ImmutableDictionary<string, string>(new Dictionary<string, string>()
                                                                                     {{"en", xmlRetriever.AsString("Name")}}),
                                                                                     new UiSize[]
                                              {
                                                  new UiSize(
                                                      xmlRetriever.Root["UISize"].Attributes["Width"].Value,
                                                      xmlRetriever.Root["UISize"].Attributes["Height"].Value,
                                                      MarketRegion.All,
                                                      UIMeasurementUnits.Inch),
                                                  new UiSize(
                                                      xmlRetriever.Root["UISize"].Attributes["Width"].Value,
                                                      xmlRetriever.Root["UISize"].Attributes["Height"].Value,
                                                      MarketRegion.All,
                                                      UIMeasurementUnits.Mm)
                                              },
                                              null,
                                              xmlRetriever.AsEnum<PaperOrientation>(LabelInfo.Tags.DefaultOrientation), "");
                infos.Add(info);
            }

            return infos;
        }

        /// <summary>
        /// Categories are read before label types. Both use a culture-independent number format
        /// with "." decimals and no grouping.
        /// </summary>
        private void LoadFromXml(XmlNode doc)
        {
            var numberFormatInfo = new NumberFormatInfo();
            numberFormatInfo.NumberGroupSeparator = string.Empty;
            numberFormatInfo.NumberDecimalSeparator = ".";

            LoadCategories(doc, numberFormatInfo);
            LoadLabelTypes(doc, numberFormatInfo);
        }

        private void LoadCategories(XmlNode doc, IFormatProvider numberFormatInfo)
        {
            // Absolute XPath from the document root, so Category elements elsewhere are ignored.
            var categoryNodes = doc.SelectNodes("/Labels/Categories/Category");
            foreach (XmlElement labelNodeElem in categoryNodes)
            {
                var xmlRetriever = new XmlRetriever(labelNodeElem, numberFormatInfo, null);
                var categoryInfo = new LabelCategoryInfo(xmlRetriever);

                _categories.Add(categoryInfo);
            }
        }

        private void LoadLabelTypes(XmlNode doc, IFormatProvider numberFormatInfo)
        {
            // Supplies the runtime info for each LabelType, matched by the element's Id tag.
            var rtInfos = new DYMO.CALROREX.Runtime.LabelInfos();

            var labelNodes = doc.SelectNodes("/Labels/LabelType");
            foreach (XmlElement labelNodeElem in labelNodes)
            {
                var xmlRetriever = new XmlRetriever(labelNodeElem, numberFormatInfo, null);

                var labelInfo = new LabelInfo(xmlRetriever, rtInfos.GetLabelInfoById(xmlRetriever.AsString("Id")));
                _labelInfos.Add(labelInfo);
            }
        }

        /// <summary>
        /// Returns the first label whose runtime Id matches, or null if none matches.
        /// </summary>
        public LabelInfo LabelInfoById(string id)
        {
            return _labelInfos.FirstOrDefault(lt => lt.Info.Id == id);
        }

        /// <summary>
        /// Returns null when no category has this id.
        /// </summary>
        public LabelCategoryInfo LabelCategoryById(string id)
        {
            return _categories.Find(c => c.CategoryId == id);
        }

        /// <summary>
        /// An unknown id makes LabelCategoryById return null, and reading Names from it then throws
        /// a NullReferenceException.
        /// </summary>
        public string GetCultureNameById(string categoryId)
        {
            return Tools.GetCultureSpecificName(LabelCategoryById(categoryId).Names,
                                     Properties.Settings.Default.CurrentCulture);
        }

        /// <summary>
        /// A lazy filter that is re-run on each enumeration. A label listed under several
        /// categories is returned for each of them.
        /// </summary>
        public IEnumerable<LabelInfo> GetLabelInfosByCategoryId(string categoryId)
        {
            return _labelInfos.Where(li => li.Categories.Contains(categoryId));
        }

        private readonly List<LabelInfo> _labelInfos;
        private readonly List<LabelCategoryInfo> _categories;
    }
}
