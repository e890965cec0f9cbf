/*
 * Builds a custom die-cut label description from an XML element. The constructor reads the paper
 * geometry into a DieCutPaperInfo, takes the display names from the UISize attributes, and sets
 * the remaining catalog fields to the localized custom text. Lookups go through ElementWithName
 * and AttributeValue, which read direct children and attributes of Root or of a given parent, so
 * Root must be set before CreatePaperInfo runs. The source XML text is kept so ToString can return
 * it, and cloning copies properties rather than the element.
 */
using System.Linq;
using System.Xml.Linq;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Resources;
using DYMO.LabelAPI.Resources.Localization;

namespace DYMO.LabelAPI
{
    internal class CustomLabelInfo : DieCutLabelInfo
    {
        #region Properties

        /// <summary>
        /// Text of the Id child element, used to build the paper name.
        /// </summary>
        protected string Id { get; set; }

        /// <summary>
        /// XML text of the element given to the constructor; ToString returns it and clones carry
        /// it over.
        /// </summary>
        protected string RawValue { get; set; }

        #endregion

        #region Fields

        /// <summary>
        /// Names of the child elements and attributes that the lookups match; they carry no
        /// namespace, so only unqualified XML names match.
        /// </summary>
        private string ID = "Id";
        private string NAME = "Name";
        private string CUSTOMPAPER = "CustomPaper";
        private string SIZE = "Size";
        private string WIDTH = "Width";
        private string HEIGHT = "Height";
        private string PRINTABLESIZE = "PrintableSize";
        private string PRINABLEORIGIN = "PrintableOrigin";
        private string X = "X";
        private string Y = "Y";
        private string OFFSET = "Offset";
        private string DEFAULTORIENTATION = "DefaultOrientation";
        private string UISIZE = "UISize";
        private string DRAWCOMMANDS = "DrawCommands";
        #endregion

        #region Constructors
        internal CustomLabelInfo(XElement element)
        {
            // Root must be assigned first, because every lookup without an explicit parent reads
            // its children.
            Root = element;
            RawValue = Root.ToString();
            CreatePaperInfo();

            GetDrawCommands(ElementWithName(DRAWCOMMANDS));
            var uiSize = ElementWithName(UISIZE);
            // Height comes first in this text and the raw attribute text is used without parsing:
            // UISize Height="2" Width="4" gives "2 x 4".
            var labelSizeString = string.Format("{0} x {1}", AttributeValue(HEIGHT, uiSize), AttributeValue(WIDTH, uiSize));

            // Replaces the Name read from the Name element with the name held by the paper info
            // built above.
            Name = PaperInfo.Name;
            EnglishName = labelSizeString;
            MetricName = labelSizeString;

            Region = EDYMO_Region.Global;
            Material = CustomLabelLoc.Custom;
            SKU = CustomLabelLoc.Custom;
            SearchTerms = CustomLabelLoc.Custom;
            ColorMatrix = DYMOColorFilters.IDENTITY;
            GroupName = CustomLabelLoc.Custom;
            GroupNameMetric = CustomLabelLoc.Custom;
            BackgroundColor = DYMOColor.White;
            ForegroundColor = DYMOColor.LabelBlack;
            LongName = CustomLabelLoc.Custom;
        }

        /// <summary>
        /// Leaves every property unset; CloneHelper fills in the copy itself.
        /// </summary>
        internal CustomLabelInfo()
        {

        }

        private void CreatePaperInfo()
        {
            Id = ElementValue(ID);
            Name = ElementValue(NAME);
            // The paper name joins the localized custom text, the Id and the Name, separated by
            // spaces.
            var finalName = string.Format("{0} {1} {2}", CustomLabelLoc.Custom, Id, Name);

            var customPaperElement = ElementWithName(CUSTOMPAPER);
            var sizeElement = ElementWithName(SIZE, customPaperElement);
            var size = GetSizeFromElement(sizeElement);

            var printableSizeElement = ElementWithName(PRINTABLESIZE, customPaperElement);
            var printableSize = GetSizeFromElement(printableSizeElement);

            var printableOriginElement = ElementWithName(PRINABLEORIGIN, customPaperElement);
            var printableOrigin = GetPointFromElement(printableOriginElement);
            var offsetElement = ElementWithName(OFFSET, customPaperElement);
            var offset = GetPointFromElement(offsetElement);

            // Margins are worked out in the XML's units before TwipsToInches; for a width of 2000,
            // a printable width of 1800 and an origin X of 100, the far-side value is 2000 - 1800
            // - 100 = 100.
            var marginTop = printableOrigin.X.TwipsToInches();
            var marginRight = (size.Width - printableSize.Width - printableOrigin.X).TwipsToInches();
            var marginBottom = printableOrigin.Y.TwipsToInches();
            var marginLeft = (size.Height - printableSize.Height - printableOrigin.Y).TwipsToInches();

            var labelMargin = new LabelMargin(marginTop, marginRight, marginBottom, marginLeft);
            // Enum.Parse throws if the text matches no ELabelOrientation member name or value.
            var defaultOrientation = (ELabelOrientation)System.Enum.Parse(typeof(ELabelOrientation), ElementValue(DEFAULTORIENTATION));
            PaperInfo = new DieCutPaperInfo(labelMargin, size.Width.TwipsToInches(), size.Height.TwipsToInches(), offset.TwipsToInches(), finalName, EPaperPlatform.Roll, defaultOrientation);
        }

        protected string ElementValue(string elementName)
        {
            return ElementValue(elementName, Root);
        }

        protected string ElementValue(string elementName, XElement root)
        {
            return ElementWithName(elementName, root).Value;
        }

        protected XElement ElementWithName(string elementName)
        {
            return ElementWithName(elementName, Root);
        }

        protected XElement ElementWithName(string elementName, XElement root)
        {
            // First throws InvalidOperationException when no direct child has the name, so every
            // element the constructor reads is required; only the first match is used.
            return root.Elements().First(e => e.Name == elementName);
        }

        protected DYMOSize GetSizeFromElement(XElement element)
        {
            // float.Parse uses the current culture, so the decimal separator in the attributes
            // must match it.
            var width = float.Parse(AttributeValue(WIDTH, element));
            var height = float.Parse(AttributeValue(HEIGHT, element));

            return new DYMOSize(width, height);
        }

        protected DYMOPoint GetPointFromElement(XElement element)
        {
            var x = float.Parse(AttributeValue(X, element));
            var y = float.Parse(AttributeValue(Y, element));

            return new DYMOPoint(x, y);
        }

        protected string AttributeValue(string attributeName, XElement root)
        {
            // A missing attribute makes Attribute return null, and the Value access then throws.
            return root.Attribute(attributeName).Value;
        }

        XElement Root { get; set; }
        #endregion

        public override string ToString()
        {
            return RawValue;
        }

        protected override object CloneHelper()
        {
            // Root and Id stay unset on the copy; only ForegroundColor is cloned, the other values
            // are assigned as they are, and Region is reset to Global rather than copied.
            var clone = new CustomLabelInfo();
            clone.PaperInfo = PaperInfo;
            clone.DrawCommands = DrawCommands;
            clone.Name = Name;
            clone.EnglishName = EnglishName;
            clone.MetricName = MetricName;
            clone.Region = EDYMO_Region.Global;
            clone.Material = Material;
            clone.SKU = SKU;
            clone.SearchTerms =SearchTerms;
            clone.ColorMatrix = ColorMatrix;
            clone.GroupName =GroupName;
            clone.GroupNameMetric = GroupNameMetric;
            clone.BackgroundColor = BackgroundColor;
            clone.ForegroundColor = (DYMOColor)ForegroundColor.Clone();
            clone.LongName = LongName;
            clone.RawValue = RawValue;
            return clone;
        }

        public override bool Equals(object obj)
        {
            bool retVal = false;
            CustomLabelInfo other = obj as CustomLabelInfo;
            // MetricName, Region, DrawCommands and RawValue take no part in the comparison; a null
            // property on this instance throws instead of comparing false.
            if (other != null && PaperInfo.Equals(other.PaperInfo) && EnglishName.Equals(other.EnglishName) && Material.Equals(other.Material) && SKU.Equals(other.SKU)
                && BackgroundColor.Equals(other.BackgroundColor) && ForegroundColor.Equals(other.ForegroundColor) && LongName.Equals(other.LongName) && Name.Equals(other.Name))
            {
                retVal = true;
            }

            return retVal;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
