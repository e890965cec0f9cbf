/*
 * Reads the border of a continuous label from its root cell element and applies it to the label.
 */
using DYMO.LabelAPI.Interfaces;
using System.Xml;

namespace DYMO.LabelAPI
{
    class RootCellNode : BaseLabelNode
    {
        protected const string BORDERWIDTH = @"BorderWidth";
        protected const string BORDERSTYLE = @"BorderStyle";
        protected const string BORDERCOLOR = @"BorderColor";

        public RootCellNode(XmlNode labelNode)
        {
            LabelNode = labelNode;
        }

        private XmlNode LabelNode { get; set; }

        public void AddBorder(ILabel<IContinuousLayoutManager> label)
        {
            label.BorderThickness =  float.Parse(LabelNode.SelectSingleNode(BORDERWIDTH).InnerText);

            // Only a positive width turns the border on and sets its colour. The width is scaled
            // by 0.05, so BorderWidth 2 gives a thickness of 0.1. A zero or negative width stays
            // stored as parsed.
            if (label.BorderThickness > 0)
            {
                label.BorderThickness *= 0.05f; // for the square thin border only
                label.ShowBorder = true;
                label.BorderColor = new DYMOSolidColorBrush(GetColorFromNode(LabelNode.SelectSingleNode(BORDERCOLOR)));
            }

        }
    }
}
