/*
 * Holds one colour stop of a gradient, a colour paired with an offset, and writes it to or reads
 * it from XML as a GradientStop element whose Offset attribute comes before a nested colour
 * element. Deserialize expects the reader to sit on that start element. It reads the attribute
 * before consuming the tag, then leaves the reader past the closing tag so a caller can loop over
 * sibling stops.
 */
using System.Globalization;
using System.Xml;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.LabelAPI
{
    public class DYMOGradientStop : IDYMOXMLSerializable
    {
        public const string ROOT_NAME = "GradientStop";
        private const string OFFSET = "Offset";

        public DYMOColor Color { get; set; }
        public float Offset { get; set; }

        /// <summary>
        /// Defaults to black at offset 0, which Deserialize then overwrites.
        /// </summary>
        public DYMOGradientStop()
        {
            Color = DYMOColor.Black;
            Offset = 0;
        }

        public DYMOGradientStop(DYMOColor color, float offset)
        {
            Color = color;
            Offset = offset;
        }

        #region Serialization
        public void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(ROOT_NAME);

            // The offset is written with the invariant number format so files move between
            // cultures regardless of their decimal separator.
            writer.WriteAttributeString(OFFSET, Offset.ToString(CultureInfo.InvariantCulture));
            Color.Serialize(writer);

            writer.WriteEndElement();
        }

        public void Deserialize(XmlReader reader)
        {
            string offsetText = reader.GetAttribute(OFFSET);
            float parsedOffset;
            // Parsing tries the invariant format first, as Serialize writes it. Only if that fails
            // is the text parsed with the current culture, which throws if that also fails or if
            // the attribute is absent.
            Offset = float.TryParse(offsetText, NumberStyles.Float, CultureInfo.InvariantCulture, out parsedOffset)
                ? parsedOffset
                : float.Parse(offsetText);

            reader.ReadStartElement(ROOT_NAME);
            Color = new DYMOColor();
            Color.Deserialize(reader);
            reader.ReadEndElement();
        }
        #endregion Serialization
    }
}
