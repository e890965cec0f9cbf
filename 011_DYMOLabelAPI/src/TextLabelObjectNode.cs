/*
 * Converts a source text element into a text object. GetProperties, called from the base
 * constructor, reads alignment, fit mode, the vertical flag and the styled runs into a formatted
 * text. SetProperties copies these onto the object after the shared colours and rotation.
 */
using System;
using System.Xml;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Shared.LabelStuff.Nodes;

namespace DYMO.LabelAPI
{
    class TextLabelObjectNode : BaseLabelObjectNode, IDLSLabelObjectNode
    {
        private const string STYLEDTEXT = @"StyledText//Element";
        private const string STRING = @"String";
        private const string ATTRIBUTES = @"Attributes";

        public TextLabelObjectNode(XmlNode calrorexNode, ILayoutManager layoutManager) : base(calrorexNode, layoutManager)
        {
        }

        public virtual ILabelObject CreateLabelObject()
        {
            var newLabelObject = LayoutManager.CreateLabelObject<ITextObject>(Name);
            SetProperties(newLabelObject);
            return newLabelObject;
        }

        private EHorizAlignment HorizAlignment { get; set; }
        private EVertAlignment VertAlignment { get; set; }
        private ETextFitMode FitMode { get; set; }
        private bool IsVertical { get; set; }
        private DYMOFormattedText FormattedText { get; set; }

        protected override void GetProperties()
        {
            base.GetProperties();


            HorizAlignment = GetHorizontalAlignment(CALROREXNode);
            VertAlignment = GetVerticalAlignment(CALROREXNode);
            FitMode = GetFitMode(CALROREXNode);
            // bool.Parse accepts True or False in any letter case and throws on anything else.
            IsVertical = bool.Parse(CALROREXNode.SelectSingleNode(VERTICALIZED).InnerText);
            FormattedText = new DYMOFormattedText();
            FormattedText.FitMode = FitMode;
            // The XPath matches Element nodes at any depth under StyledText, in document order.
            // Each becomes a span with its own font and colour from Attributes and the object's
            // fit mode, appended to the last line. With no elements, the sanitizing step below
            // supplies a placeholder space.
            foreach (XmlElement elem in CALROREXNode.SelectNodes(STYLEDTEXT))
            {
                FontInfo fontInfo = GetFontInfoFromNode(elem.SelectSingleNode(ATTRIBUTES));
                TextSpan textSpan = new TextSpan((elem.SelectSingleNode(STRING).InnerText), fontInfo, FitMode);
                FormattedText.AddTextSpanToLastLine(textSpan);
            }

            SanitizeFormattedText(FormattedText);
          
        }

        protected override void SetProperties(ILabelObject labelObject)
        {
            // The base call first sets brushes and rotation, then the text settings follow; fit
            // mode is set both on the formatted text and on the object.
            base.SetProperties(labelObject);
            ((ITextObject)labelObject).FormattedText = FormattedText;       
            ((ITextObject)labelObject).HorizontalAlignment = HorizAlignment;
            ((ITextObject)labelObject).VerticalAlignment = VertAlignment;        
            ((ITextObject)labelObject).FitMode = FitMode;

            ((ITextObject)labelObject).IsVertical = IsVertical;
        }
    }
}
