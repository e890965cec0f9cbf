/*
 * Common base for the nodes that convert one source object element. The constructor stores the
 * element and the layout manager and then immediately calls the virtual GetProperties, which reads
 * name, colours and rotation into properties. A subclass's CreateLabelObject later passes a new
 * object to SetProperties to copy them over. Because GetProperties runs inside the base
 * constructor, an override runs before any derived constructor body and can rely only on
 * CALROREXNode and LayoutManager.
 */
using System;
using DYMO.LabelAPI.Interfaces;
using System.Xml;

namespace DYMO.LabelAPI
{
    class BaseLabelObjectNode : BaseLabelNode
    {
        public BaseLabelObjectNode(XmlNode calrorexNode, ILayoutManager layoutManager)
        {
            CALROREXNode = calrorexNode;
            LayoutManager = layoutManager;
            GetProperties();
        }

        protected string Name { get; set; }
        protected DYMOColor ForeColor { get; set; }
        protected DYMOColor BackColor { get; set; }
        protected ERotation Rotation { get; set; }

        protected virtual void GetProperties()
        {
           
            Name = CALROREXNode.SelectSingleNode(NAME).InnerText;
            ForeColor = GetColorFromNode(CALROREXNode.SelectSingleNode(FORECOLOR));
            BackColor = GetColorFromNode(CALROREXNode.SelectSingleNode(BACKCOLOR));
            Rotation = (ERotation)Enum.Parse(typeof(ERotation), CALROREXNode.SelectSingleNode(ROTATION).InnerText);

            // Rotation90 and Rotation270 are swapped, so a file value of Rotation90 becomes
            // Rotation270 on the object; any other value passes through unchanged.
            if (Rotation.Equals(ERotation.Rotation90))
            {
                Rotation = ERotation.Rotation270;
            }
            else if (Rotation.Equals(ERotation.Rotation270))
            {
                Rotation = ERotation.Rotation90;
            }
        }

        protected virtual void SetProperties(ILabelObject labelObject)
        {
            labelObject.StrokeBrush = new DYMOSolidColorBrush(ForeColor);
            labelObject.BackgroundBrush = new DYMOSolidColorBrush(BackColor);
            labelObject.Rotation = Rotation;
        }

        /// <summary>
        /// The node argument is not used; the mode is read from CALROREXNode, and anything other than
        /// None means AlwaysFit.
        /// </summary>
        protected ETextFitMode GetFitMode(XmlNode node)
        {
            return CALROREXNode.SelectSingleNode(TEXTFITMODE).InnerText.Equals(@"None") ? ETextFitMode.None : ETextFitMode.AlwaysFit;
        }

        protected void SanitizeFormattedText(DYMOFormattedText formattedText)
        {
            // Guarantees at least one span. When none exist, a single space in Arial 15 black with
            // no fitting is added to the first line, and that line is created first if the text
            // has no lines yet.
            if (formattedText.AllTextSpans.Count == 0)
            {
                if (formattedText.LineTextSpans.Count == 0)
                {
                    formattedText.LineTextSpans.Add(new LineTextSpan());
                }

                formattedText.LineTextSpans[0].TextSpans.Add(new TextSpan(" ",
                                     new FontInfo(@"Arial", 15f, new DYMOSolidColorBrush(DYMOColor.Black)),
                                     ETextFitMode.None));
            }
        }
        
        protected XmlNode CALROREXNode { get; set; }
        protected ILayoutManager LayoutManager { get; set; }
    }
}
