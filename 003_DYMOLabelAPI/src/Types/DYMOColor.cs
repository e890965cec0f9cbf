/*
 * Holds a colour as four floats and converts it to and from hex text and an XML element whose A,
 * R, G and B attributes use the invariant culture. Equals compares channels with CloseEnough,
 * while GetHashCode and ToString both go through AsHex, which clamps each channel and rounds it to
 * a byte. Each named colour builds a new instance on every read, so changing one returned value
 * never alters the next.
 */
using System;
using System.Globalization;
using System.Xml;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// A colour with alpha, red, green and blue channels from 0 to 1.
    /// </summary>
    public class DYMOColor : IDYMOCloneable, IDYMOXMLSerializable
    {
        private const string ROOT_NAME = "Color";

        public static DYMOColor Black => new DYMOColor(1, 0, 0, 0);
        public static DYMOColor White => new DYMOColor(1, 1, 1, 1);
        public static DYMOColor Transparent => new DYMOColor(0, 1, 1, 1);
        public static DYMOColor LabelBlack => new DYMOColor(1, 0, 0, 0);
        public static DYMOColor LightBlue => new DYMOColor(1, 0.6784f, 0.8471f, 0.902f);
        public static DYMOColor LightGray => new DYMOColor(1, 0.8275f, 0.8275f, 0.8275f);
        public static DYMOColor Red => new DYMOColor(1, 1, 0, 0);

        public float A { get; set; }
        public float R { get; set; }
        public float G { get; set; }
        public float B { get; set; }

        /// <summary>
        /// Defaults to opaque black, the same channels as Black.
        /// </summary>
        public DYMOColor() : this(1, 0, 0, 0)
        {
        }

        public DYMOColor(float a, float r, float g, float b)
        {
            A = a;
            R = r;
            G = g;
            B = b;
        }

        /// <summary> Parses "#AARRGGBB" or "#RRGGBB". </summary>
        public static DYMOColor FromHex(string hex)
        {
            // The '#' is optional; text that is not hex makes uint.Parse throw.
            hex = hex.Trim().TrimStart('#');
            uint v = uint.Parse(hex, NumberStyles.HexNumber);
            // Alpha comes from the top byte only when more than six digits remain: "#80FF0000"
            // gives A = 128/255 ≈ 0.502 and R = 1, while "#FF0000" gives A = 1.
            float a = hex.Length > 6 ? (v >> 24 & 0xFF) / 255f : 1f;
            return new DYMOColor(a, (v >> 16 & 0xFF) / 255f, (v >> 8 & 0xFF) / 255f, (v & 0xFF) / 255f);
        }

        public string AsHex()
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", ToByte(A), ToByte(R), ToByte(G), ToByte(B));
        }

        /// <summary>
        /// Clamps to 0..1 before scaling, so 1.2 writes FF; 0.5 gives 127.5, which Math.Round's
        /// default to-even rounding makes 128 (80).
        /// </summary>
        private static byte ToByte(float v) => (byte)Math.Round(Math.Max(0, Math.Min(1, v)) * 255);

        public DYMOColor GetTransparent()
        {
            return new DYMOColor(0, R, G, B);
        }

        public object Clone()
        {
            return new DYMOColor(A, R, G, B);
        }

        public override bool Equals(object obj)
        {
            return obj is DYMOColor c && A.CloseEnough(c.A) && R.CloseEnough(c.R) && G.CloseEnough(c.G) && B.CloseEnough(c.B);
        }

        public override int GetHashCode()
        {
            return AsHex().GetHashCode();
        }

        public override string ToString()
        {
            return AsHex();
        }

        public void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(ROOT_NAME);
            writer.WriteAttributeString("A", A.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("R", R.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("G", G.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("B", B.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        public void Deserialize(XmlReader reader)
        {
            reader.MoveToContent();
            A = float.Parse(reader.GetAttribute("A"), CultureInfo.InvariantCulture);
            R = float.Parse(reader.GetAttribute("R"), CultureInfo.InvariantCulture);
            G = float.Parse(reader.GetAttribute("G"), CultureInfo.InvariantCulture);
            B = float.Parse(reader.GetAttribute("B"), CultureInfo.InvariantCulture);
            // IsEmptyElement must be read before ReadStartElement moves past the tag; the end tag
            // is consumed only for a non-empty element.
            bool empty = reader.IsEmptyElement;
            reader.ReadStartElement(ROOT_NAME);
            if (!empty)
                reader.ReadEndElement();
        }
    }
}
