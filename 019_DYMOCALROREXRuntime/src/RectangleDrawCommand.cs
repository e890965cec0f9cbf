/*
 * A rectangle drawing command whose geometry is its stored Rect. It supports fill and always uses
 * a solid dash style. It saves itself through XmlComposer under a Rectangle entry and also
 * implements IXmlSerializable, reading and writing X, Y, Width and Height as attributes formatted
 * with Common.XmlSerializer.XmlNumberFormatInfo, so the text does not depend on the current
 * culture.
 */
namespace DYMO.CALROREX.Runtime
{
    using System;
    using System.Windows.Media;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.Xml;

    using Common = DYMO.Common;

    [XmlRootAttribute("Rectangle")] 
    public class RectangleDrawCommand : IDrawCommand, IEquatable<RectangleDrawCommand>,
                                        System.Xml.Serialization.IXmlSerializable
    {
        private System.Windows.Rect _rect;

        public System.Windows.Rect Rect { get { return _rect;} }

        /// <summary>
        /// Leaves an empty Rect, which ReadXml then overwrites when the command is created for
        /// deserialization.
        /// </summary>
        private RectangleDrawCommand()
        {
        }

		public RectangleDrawCommand(System.Windows.Rect rect)
        {
            _rect = rect;
        }

        public RectangleDrawCommand(double x, double y, double width, double height)
        {
            _rect = new System.Windows.Rect(x, y, width, height);
        }

        public Geometry GetGeometry()
        {
            return new RectangleGeometry(_rect);
        }

        public bool IsFillSupported { get { return true; } }

        public DashStyle DashStyle { [Common.NoCoverage] get { return DashStyle.Solid; } }

        public void Save(XmlComposer composer)
        {
            composer.Add("Rectangle", _rect);
        }

        #region IEquatable members

        /// <summary>
        /// The same instance is equal, null is unequal, and otherwise the two Rect values are
        /// compared field by field.
        /// </summary>
        public bool Equals(RectangleDrawCommand other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (((Object)other) == null)
                return false;

            return _rect.Equals( other._rect);
        }

        #endregion IEquatable members
        #region IXmlSerializable members

        /// <summary>
        /// Returns null, as IXmlSerializable implementations usually do when they provide no
        /// schema.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// A missing attribute makes Double.Parse throw, and a negative width or height makes the
        /// Rect constructor throw ArgumentException.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            double x = Double.Parse(reader.GetAttribute("X"), Common.XmlSerializer.XmlNumberFormatInfo);
            double y = Double.Parse(reader.GetAttribute("Y"), Common.XmlSerializer.XmlNumberFormatInfo);
            double width = Double.Parse(reader.GetAttribute("Width"), Common.XmlSerializer.XmlNumberFormatInfo);
            double height = Double.Parse(reader.GetAttribute("Height"), Common.XmlSerializer.XmlNumberFormatInfo);

            _rect = new System.Windows.Rect(x, y, width, height);
        }

        /// <summary>
        /// Writes the same four attributes that ReadXml parses, using the same number format, so
        /// the values round-trip.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
			writer.WriteAttributeString("X", Rect.X.ToString(Common.XmlSerializer.XmlNumberFormatInfo));
			writer.WriteAttributeString("Y", Rect.Y.ToString( Common.XmlSerializer.XmlNumberFormatInfo));
			writer.WriteAttributeString("Width", Rect.Width.ToString(Common.XmlSerializer.XmlNumberFormatInfo));
			writer.WriteAttributeString("Height", Rect.Height.ToString(Common.XmlSerializer.XmlNumberFormatInfo));
        }

        #endregion IXmlSerializable members
    }
}
