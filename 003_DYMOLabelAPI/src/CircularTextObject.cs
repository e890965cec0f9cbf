using System;
using System.Xml;
using DYMO.LabelAPI.Interfaces;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.Globalization;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Resources.Localization;


namespace DYMO.LabelAPI
{
    [DYMOLabelObjectExport(typeof(ILabelObject), "CircularTextObject", typeof(ICircularTextObject), typeof(LabelObjectNameLoc), "CircularText", "circular-text", ESortOrder.sortorderCircularTextObject)]
    public class CircularTextObject : TextObject, ICircularTextObject
    {
        private const string CURVE_TYPE = "CurveType";

        private ECurvedTextType _curveType;

        /// <summary>
        ///  Gets or sets the text curvature type.
        /// </summary>
        public virtual ECurvedTextType CurveType
        {
            get
            {
                return _curveType;
            }
            set
            {
                // There is no equality check, so every assignment raises a content change,
                // including during clone and deserialization.
                _curveType = value;
                OnContentChanged(null, CURVE_TYPE);
            }
        }

        /// <summary>
        ///  Initializes a new instance of the CircularTextObject class.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="text"></param>
        /// <param name="layout"></param>
        public CircularTextObject(string name, DYMOFormattedText text, ObjectLayout layout) : base(name, text, layout, false)
        {

        }

        /// <summary>
        ///  Initializes a new instance of the CircularTextObject class.
        /// </summary>
        public CircularTextObject()
        {

        }

        /// <summary>
        /// Clones this object.
        /// </summary>
        /// <returns>Reference to the new clone.</returns>
        public override object Clone()
        {
            DYMOFormattedText text = (DYMOFormattedText)FormattedText.Clone();
            ObjectLayout layout = (ObjectLayout)Layout.Clone();

            CircularTextObject newObject = new CircularTextObject(Name, text, layout);
            // IsVertical and CurveType are set before CloneHelper copies the shared base
            // properties.
            newObject.IsVertical = IsVertical;
            newObject.CurveType = CurveType;

            CloneHelper(newObject);

            return newObject;
        }

        /// <summary>
        /// Draws the circular text object to the specified drawing context.
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="size"></param>
        public override void Render(IDrawingContext dc, DYMOSize size)
        {
            // Draws only the circular text with the background brush. The base text rendering is
            // not called.
            dc.DrawCircularText(new CircularTextDrawingParameters(FormattedText, size, BackgroundBrush, CurveType));
        }

        /// <summary>
        ///  Write element for this type.
        /// </summary>
        /// <param name="writer"></param>
        protected override void WriteProperties(XmlWriter writer)
        {
            base.WriteProperties(writer);
            writer.WriteElementString(CURVE_TYPE, CurveType.ToString());
        }

        /// <summary>
        ///  Read element for this type.
        /// </summary>
        /// <param name="reader"></param>
        protected override void ReadProperties(XmlReader reader)
        {
            base.ReadProperties(reader);
            // This overload checks the element's local name and throws XmlException on a mismatch,
            // unlike the base readers.
            CurveType = (ECurvedTextType)Enum.Parse(typeof(ECurvedTextType), reader.ReadElementContentAsString(CURVE_TYPE, ""));
        }

    }
}
