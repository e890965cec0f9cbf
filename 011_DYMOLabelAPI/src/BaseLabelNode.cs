/*
 * Shared helpers that turn source-label XML into model values: colours from four channel
 * attributes, fonts from a font element plus its sibling ForeColor, and horizontal and vertical
 * alignment from element text. Subclasses call these while reading their own nodes. Each helper
 * expects its element or attribute to exist and throws when parsing fails.
 */
using System;
using System.Linq;
using DYMO.LabelAPI.Interfaces;
using System.Xml;

namespace DYMO.LabelAPI
{
    class BaseLabelNode
    {
        // attributes 
        protected const string NAME = @"Name";
        protected const string FORECOLOR = @"ForeColor";
        protected const string BACKCOLOR = @"BackColor";
        protected const string ROTATION = @"Rotation";
        protected const string A = @"Alpha";
        protected const string R = @"Red";
        protected const string G = @"Green";
        protected const string B = @"Blue";
        protected const string FONT = @"Font";
        protected const string FAMILY = @"Family";
        protected const string SIZE = @"Size";
        protected const string BOLD = @"Bold";
        protected const string ITALIC = @"Italic";
        protected const string UNDERLINE = @"Underline";
        protected const string HORIZONTALALIGNMENT = @"HorizontalAlignment";
        protected const string VERTICALALIGNMENT = @"VerticalAlignment";
        protected const string TEXTFITMODE = @"TextFitMode";
        protected const string VERTICALIZED = @"Verticalized";

        protected virtual DYMOColor GetColorFromNode(XmlNode node)
        {
            // Each channel is scaled from 0–255 to 0–1, for example Alpha 255 and Red 128 give a =
            // 1.0 and r ≈ 0.502; values above 255 are not clamped.
            float a = node.FloatAttributeValue(A) / 255;
            float r = node.FloatAttributeValue(R) / 255;
            float g = node.FloatAttributeValue(G) / 255;
            float b = node.FloatAttributeValue(B) / 255;
            return new DYMOColor(a, r, g, b);
        }

        protected FontInfo GetFontInfoFromNode(XmlNode node, string fontElementName = FONT)
        {
            var fontNode = node.SelectSingleNode(fontElementName);
            var family = fontNode.StringAttributeValue(FAMILY);
            var size = fontNode.FloatAttributeValue(SIZE);
            var bold = fontNode.BoolAttributeValue(BOLD);
            var italic = fontNode.BoolAttributeValue(ITALIC);
            var underline = fontNode.BoolAttributeValue(UNDERLINE);
            // The font colour comes from the ForeColor child of the node passed in, not from the
            // font element itself.
            var color = GetColorFromNode(node.SelectSingleNode(FORECOLOR));
           
            return new FontInfo(family, size, new DYMOSolidColorBrush(color), bold, italic, underline);
        }

        protected EHorizAlignment GetHorizontalAlignment(XmlNode nodeParent)
        {
            string alignStr = nodeParent.SelectSingleNode(HORIZONTALALIGNMENT).InnerText;

            // CenterBlock is read as Center. Any other text must match an EHorizAlignment name
            // exactly, because Enum.Parse here is case-sensitive and throws ArgumentException for
            // unknown names.
            if (alignStr.Equals(@"CenterBlock"))
            {
                alignStr = @"Center";
            }
            return (EHorizAlignment)Enum.Parse(typeof(EHorizAlignment), alignStr);
        }

        protected EVertAlignment GetVerticalAlignment(XmlNode nodeParent)
        {
            string alignStr = nodeParent.SelectSingleNode(VERTICALALIGNMENT).InnerText;

            // Any text containing Center, such as Center or CenterBlock, maps to Middle; other
            // values go through a case-sensitive Enum.Parse.
            if (alignStr.Contains(@"Center"))
            {
                return EVertAlignment.Middle;
            }

            return (EVertAlignment)Enum.Parse(typeof(EVertAlignment), alignStr);
        }
    }
}
