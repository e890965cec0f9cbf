/*
 * Chooses the converter node class for one source object element by its exact, case-sensitive
 * element name and returns the label object it builds. Each node reads the element while it is
 * being constructed, and CreateLabelObject then creates and fills the object through the given
 * layout manager. Any other element name gives null, and the converter's loaders treat that as an
 * object to skip.
 */
using DYMO.LabelAPI.Interfaces;
using System.Xml;

namespace DYMO.LabelAPI
{
    static class CALROREXLabelObjectNodeFactory
    {
        private const string TEXTOBJECT = @"TextObject";
        private const string SHAPEOBJECT = @"ShapeObject";
        private const string IMAGEOBJECT = @"ImageObject";
        private const string DATETIMEOBJECT = @"DateTimeObject";
        private const string CIRCULARTEXTOBJECT = @"CircularTextObject";
        private const string ADDRESSOBJECT = @"AddressObject";
        private const string BARCODEOBJECT = @"BarcodeObject";
        private const string COUNTEROBJECT = @"CounterObject";

        public static ILabelObject Create(XmlNode calrorexNode, ILayoutManager layoutManager, bool convertImages = false)
        {
            string nodeName = calrorexNode.Name;

            if (nodeName == TEXTOBJECT)
            {
                // Each branch builds its node and calls CreateLabelObject on it straight away; the
                // node itself is not kept.
                return new TextLabelObjectNode(calrorexNode, layoutManager).CreateLabelObject();
            }
            else if (nodeName == SHAPEOBJECT)
            {
                return new ShapeLabelObjectNode(calrorexNode, layoutManager).CreateLabelObject();
            }
            else if (nodeName == IMAGEOBJECT)
            {
                // Only image objects receive the convertImages flag, which defaults to false when
                // the caller omits it.
                return new ImageLabelObjectNode(calrorexNode, layoutManager, convertImages).CreateLabelObject();
            }
            else if (nodeName == DATETIMEOBJECT)
            {
                return new DateTimeLabelObjectNode(calrorexNode, layoutManager).CreateLabelObject();
            }
            else if (nodeName == CIRCULARTEXTOBJECT)
            {
                return new CircularTextLabelObjectNode(calrorexNode, layoutManager).CreateLabelObject();
            }
            else if (nodeName == ADDRESSOBJECT)
            {
                // Address objects reuse the text reading of TextLabelObjectNode and add a barcode
                // position to it.
                return new AddressLabelObjectNode(calrorexNode, layoutManager).CreateLabelObject();
            }
            else if (nodeName == BARCODEOBJECT)
            {
                return new BarcodeLabelObjectNode(calrorexNode, layoutManager).CreateLabelObject();
            }
            else if (nodeName == COUNTEROBJECT)
            {
                return new CounterLabelObjectNode(calrorexNode, layoutManager).CreateLabelObject();
            }

            return null;
        }
    }
}
