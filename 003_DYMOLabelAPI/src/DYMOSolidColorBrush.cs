/*
 * A brush that paints one colour, registered under the name SolidColorBrush through its export
 * attribute and written to XML as a SolidColorBrush element wrapping the colour. The colour is set
 * at construction or replaced by Deserialize. Equality compares the colour channels approximately.
 */
using System.Xml;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    [DYMOBrushExportAttribute(typeof(IDYMOBrush), "SolidColorBrush", typeof(DYMOSolidColorBrush))]
    public sealed class DYMOSolidColorBrush : DYMOBrush
    {
        private const string ROOT_NAME = "SolidColorBrush";

        private DYMOColor _color;
        public DYMOColor Color
        {
            get { return _color; }
            private set { _color = value; }
        }

        public DYMOSolidColorBrush() : this(DYMOColor.Black)
        {

        }

        public DYMOSolidColorBrush(DYMOColor color)
        {
            Color = color;
        }

        #region Serialization
        public override void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(ROOT_NAME);
            Color.Serialize(writer);
            writer.WriteEndElement();
        }

        public override void Deserialize(XmlReader reader)
        {
            reader.ReadStartElement(ROOT_NAME);
            Color = new DYMOColor();
            Color.Deserialize(reader);
            reader.ReadEndElement();
        }
        #endregion Serialization

        public override bool Equals(object obj)
        {
            DYMOSolidColorBrush brush;
            // A bare DYMOColor is wrapped in a brush first, so a brush can be compared directly
            // with a colour.
            if(obj is DYMOColor)
            {
                brush = new DYMOSolidColorBrush((DYMOColor)obj);
            }
            else
            {
                brush = obj as DYMOSolidColorBrush;
            }

            if (brush == null || brush.Color == null)
            {
                return false;
            }

            // Each of the alpha, blue, green and red channels must pass CloseEnough with the
            // tolerance it uses when none is given.
            return Color.A.CloseEnough(brush.Color.A) &&
                   Color.B.CloseEnough(brush.Color.B) &&
                   Color.G.CloseEnough(brush.Color.G) &&
                   Color.R.CloseEnough(brush.Color.R);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Shows the brush as its colour's hex form from AsHex.
            return Color.AsHex();
        }
    }
}
