/*
 * Wraps a WPF color for XmlSerializer, writing its four channels as integer attributes; a new
 * instance starts out transparent.
 */
using System.Windows.Media;
using System.Xml.Serialization;

namespace DYMO.CALROREX.Runtime
{
    public class XmlColor
    {
        private Color _color = Colors.Transparent;

        public XmlColor()
        {
        }

        public XmlColor(Color color)
        {
            _color = color;
        }

        [XmlAttribute]
        public int Alpha
        {
            get { return _color.A; }
            // The cast keeps only the low eight bits, so 256 becomes 0 and 300 becomes 44, with no
            // error.
            set { _color.A = (byte) value; }
        }

        [XmlAttribute]
        public int Red
        {
            get { return _color.R; }
            set { _color.R = (byte) value; }
        }

        [XmlAttribute]
        public int Green
        {
            get { return _color.G; }
            set { _color.G = (byte) value; }
        }

        [XmlAttribute]
        public int Blue
        {
            get { return _color.B; }
            set { _color.B = (byte) value; }
        }

        public Color GetColor()
        {
            return _color;
        }
    }
}
