/*
 * Holds one rectangle with rounded corners as a drawing command and turns it into a WPF
 * RectangleGeometry. The bounds and the two corner radii are fixed at construction or filled in by
 * ReadXml, and the same six values are written by Save through XmlComposer and by WriteXml through
 * IXmlSerializable, under the attribute names X, Y, Width, Height, Rx and Ry.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using System.Xml.Serialization;
using DYMO.Common;
using System.Xml.Schema;
using XmlSerializer = DYMO.Common.XmlSerializer;

namespace DYMO.CALROREX.Runtime
{
    [XmlRoot("RoundRectangle")]
    public class RoundRectangleDrawCommand : IDrawCommand, IEquatable<RoundRectangleDrawCommand>, IXmlSerializable
    {
        /// <summary>
        /// Bounds of the shape; Rx and Ry are the horizontal and vertical radii of the ellipse that
        /// rounds each corner.
        /// </summary>
        private Rect _rect;
        private double _rx;
        private double _ry;

        public Rect Rect
        {
            get { return _rect; }
        }

        public double Rx
        {
            get { return _rx; }
        }

        public double Ry
        {
            get { return _ry; }
        }

        //For serialization
        private RoundRectangleDrawCommand()
        {
        }

        public RoundRectangleDrawCommand(Rect rect, double rx, double ry)
        {
            _rect = rect;
            _rx = rx;
            _ry = ry;
        }

        /// <summary>
        /// Rect throws ArgumentException for a negative width or height, so bad dimensions fail
        /// during construction.
        /// </summary>
        public RoundRectangleDrawCommand(double x, double y, double width, double height, double rx, double ry)
        {
            _rect = new Rect(x, y, width, height);
            _rx = rx;
            _ry = ry;
        }

        public Geometry GetGeometry()
        {
            // Builds a new geometry on each call from the stored values; radii of zero give square
            // corners.
            return new RectangleGeometry(_rect, _rx, _ry);
        }

        public bool IsFillSupported
        {
            get { return true; }
        }

        public DashStyle DashStyle
        {
            [NoCoverage]
            get { return DashStyle.Solid; }
        }

        #region ISmartSerializable members

        /// <summary>
        /// Save uses the composer's number format provider, while WriteXml and ReadXml use
        /// XmlSerializer.XmlNumberFormatInfo.
        /// </summary>
        public void Save(XmlComposer composer)
        {
            composer.Add("RoundRectangle", new[]
					{
						new KeyValuePair<string,string>("X", _rect.X.ToString(composer.NumberFormatProvider)),
						new KeyValuePair<string,string>("Y", _rect.Y.ToString(composer.NumberFormatProvider)),
						new KeyValuePair<string,string>("Width", _rect.Width.ToString(composer.NumberFormatProvider)),
						new KeyValuePair<string,string>("Height", _rect.Height.ToString(composer.NumberFormatProvider)),
						new KeyValuePair<string,string>("Rx", _rx.ToString(composer.NumberFormatProvider)),
						new KeyValuePair<string,string>("Ry", _ry.ToString(composer.NumberFormatProvider)),
					});
        }

        #endregion

        #region IEquatable members

        public bool Equals(RoundRectangleDrawCommand other)
        {
            if ((object)this == (object)other)
                return true;

            if ((object)other == null)
                return false;

            // Bounds compare through Rect.Equals and the radii must match exactly as doubles.
            return _rect.Equals(other._rect) && _rx == other._rx && _ry == other._ry;
        }

        #endregion

        #region IXmlSerializable Members
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("X", Rect.X.ToString(XmlSerializer.XmlNumberFormatInfo));
            writer.WriteAttributeString("Y", Rect.Y.ToString(XmlSerializer.XmlNumberFormatInfo));
            writer.WriteAttributeString("Width", Rect.Width.ToString(XmlSerializer.XmlNumberFormatInfo));
            writer.WriteAttributeString("Height", Rect.Height.ToString(XmlSerializer.XmlNumberFormatInfo));
            writer.WriteAttributeString("Rx", Rx.ToString(XmlSerializer.XmlNumberFormatInfo));
            writer.WriteAttributeString("Ry", Ry.ToString(XmlSerializer.XmlNumberFormatInfo));
        }

        /// <summary>
        /// All six attributes are required; a missing one passes null to Double.Parse, which
        /// throws, and a negative width or height makes Rect throw.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            double x = Double.Parse(reader.GetAttribute("X"), XmlSerializer.XmlNumberFormatInfo);
            double y = Double.Parse(reader.GetAttribute("Y"), XmlSerializer.XmlNumberFormatInfo);
            double width = Double.Parse(reader.GetAttribute("Width"), XmlSerializer.XmlNumberFormatInfo);
            double height = Double.Parse(reader.GetAttribute("Height"), XmlSerializer.XmlNumberFormatInfo);
            _rect = new Rect(x, y, width, height);

            _rx = Double.Parse(reader.GetAttribute("Rx"), XmlSerializer.XmlNumberFormatInfo);
            _ry = Double.Parse(reader.GetAttribute("Ry"), XmlSerializer.XmlNumberFormatInfo);
        }
        #endregion
    }
}
