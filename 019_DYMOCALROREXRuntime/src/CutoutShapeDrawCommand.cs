namespace DYMO.CALROREX.Runtime
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using System.Windows;
    using System.Windows.Media;

    using DYMO.Common;
    using XmlSerializer = DYMO.Common.XmlSerializer;

    /// <summary>
    /// Class representing the cutout shape draw command.
    /// </summary>
    [XmlRoot("CutoutShape")]
    public class CutoutShapeDrawCommand
        : IDrawCommand, IEquatable<CutoutShapeDrawCommand>, IXmlSerializable
    {
        /// <summary>
        /// The rectangle, the two corner radii and the dash style are the whole state of a cutout.
        /// Equals, Save, WriteXml and ReadXml all list exactly these fields, so they must change
        /// together.
        /// </summary>
        private Rect _rect;
        private double _rx;
        private double _ry;
        private DashStyle _dashStyle;

        /// <summary>
        /// Gets the rectangle.
        /// </summary>
        /// <value>The rectangle.</value>
        public Rect Rect
        {
            get
            {
                return _rect;
            }
        }

        /// <summary>
        /// Gets the radius X.
        /// </summary>
        /// <value>The radius X.</value>
        public double Rx
        {
            get
            {
                return _rx;
            }
        }

        /// <summary>
        /// Gets the radius Y.
        /// </summary>
        /// <value>The radius Y.</value>
        public double Ry
        {
            get
            {
                return _ry;
            }
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="CutoutShapeDrawCommand"/> class from being created.
        /// </summary>
        private CutoutShapeDrawCommand()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CutoutShapeDrawCommand"/> class.
        /// </summary>
        /// <param name="rect">The rectangle.</param>
        /// <param name="rx">The radius X.</param>
        /// <param name="ry">The radius Y.</param>
        /// <param name="dashStyle">The dash style.</param>
        public CutoutShapeDrawCommand(Rect rect, double rx, double ry, DashStyle dashStyle)
        {
            // The rectangle arrives already built, so any width and height checks have already
            // been done by the Rect constructor.
            _rect = rect;
            _rx = rx;
            _ry = ry;
            _dashStyle = dashStyle;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CutoutShapeDrawCommand"/> class.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="rx">The radius X.</param>
        /// <param name="ry">The radius Y.</param>
        /// <param name="dashStyle">The dash style.</param>
        public CutoutShapeDrawCommand(double x, double y, double width, double height, double rx, double ry, DashStyle dashStyle)
        {
            // The Rect constructor throws ArgumentException for a negative width or height, so
            // this overload rejects those values before the command exists.
            _rect = new Rect(x, y, width, height);
            _rx = rx;
            _ry = ry;
            _dashStyle = dashStyle;
        }

        /// <summary>
        /// Gets the geometry for this draw command.
        /// </summary>
        /// <returns>The geometry.</returns>
        public Geometry GetGeometry()
        {
            // RectangleGeometry rounds the corners using Rx and Ry. For example, 0 and 0 give
            // square corners, and radii of half the width and height give an ellipse.
            return new RectangleGeometry(_rect, _rx, _ry);
        }

        /// <summary>
        /// Gets the dash style.
        /// </summary>
        /// <value>The dash style.</value>
        public DashStyle DashStyle
        {
            get { return _dashStyle; }
        }

        /// <summary>
        /// Gets a value indicating whether this draw command supports fills.
        /// </summary>
        /// <value><c>true</c> if this instance is fill supported; otherwise, <c>false</c>.</value>
        public bool IsFillSupported
        {
            // Cutout shape doesn't support fill.
            get { return false; }
        }

        /// <summary>
        /// Saves the specified composer.
        /// </summary>
        /// <param name="composer">The composer.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1"), SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.Collections.Generic.KeyValuePair`2.#ctor(System.String,System.String)")]
        public void Save(XmlComposer composer)
        {
            // The attribute names X, Y, Width, Height, Rx, Ry and Style must match the ones
            // ReadXml looks for. The rectangle is stored as origin plus size, not as two corners.
            composer.Add("CutoutShape", new[]
                                        {
                                            new KeyValuePair<string, string>("X", _rect.X.ToString(composer.NumberFormatProvider)),
                                            new KeyValuePair<string, string>("Y", _rect.Y.ToString(composer.NumberFormatProvider)),
                                            new KeyValuePair<string, string>("Width", _rect.Width.ToString(composer.NumberFormatProvider)),
                                            new KeyValuePair<string, string>("Height", _rect.Height.ToString(composer.NumberFormatProvider)),
                                            new KeyValuePair<string, string>("Rx", _rx.ToString(composer.NumberFormatProvider)),
                                            new KeyValuePair<string, string>("Ry", _ry.ToString(composer.NumberFormatProvider)),
                                            new KeyValuePair<string, string>("Style", _dashStyle.ToString())
                                        });
        }

        #region Equatable members

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="other">The object to compare with the current object.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public bool Equals(CutoutShapeDrawCommand other)
        {
            // The reference check is a fast path. The null check follows so that Equals(null)
            // returns false.
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other == null)
            {
                return false;
            }

            // The radii are compared with exact double equality, and Rect.Equals is exact as well,
            // so values changed by rounding in a save and load compare unequal.
            return
                _rect.Equals(other._rect) &&
                _rx == other._rx &&
                _ry == other._ry &&
                _dashStyle == other._dashStyle;
        }

        #endregion

        #region XmlSerializable members

        /// <summary>
        /// This type follows the contract of <see cref="IXmlSerializable"/>.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Implements IXmlSerializable.")]
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// This type follows the contract of <see cref="IXmlSerializable"/>.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            // All seven attributes are required. A missing one gives null to double.Parse, which
            // throws and fails the read.
            double x = double.Parse(reader.GetAttribute("X"), XmlSerializer.XmlNumberFormatInfo);
            double y = double.Parse(reader.GetAttribute("Y"), XmlSerializer.XmlNumberFormatInfo);
            double w = double.Parse(reader.GetAttribute("Width"), XmlSerializer.XmlNumberFormatInfo);
            double h = double.Parse(reader.GetAttribute("Height"), XmlSerializer.XmlNumberFormatInfo);

            // The Rect constructor throws for a negative Width or Height, so a file holding either
            // value fails to load here.
            _rect = new Rect(x, y, w, h);
            _rx = double.Parse(reader.GetAttribute("Rx"), XmlSerializer.XmlNumberFormatInfo);
            _ry = double.Parse(reader.GetAttribute("Ry"), XmlSerializer.XmlNumberFormatInfo);
            // Style is read back by enum name, matching DashStyle.ToString() on the write side.
            _dashStyle = (DashStyle)Enum.Parse(typeof(DashStyle), reader.GetAttribute("Style"));
        }

        /// <summary>
        /// This type follows the contract of <see cref="IXmlSerializable"/>.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // These names and formats must stay in step with ReadXml and Save.
            writer.WriteAttributeString("X", Rect.X.ToString(XmlSerializer.XmlNumberFormatInfo));
            writer.WriteAttributeString("Y", Rect.Y.ToString(XmlSerializer.XmlNumberFormatInfo));
            writer.WriteAttributeString("Width", Rect.Width.ToString(XmlSerializer.XmlNumberFormatInfo));
            writer.WriteAttributeString("Height", Rect.Height.ToString(XmlSerializer.XmlNumberFormatInfo));
            writer.WriteAttributeString("Rx", Rx.ToString(XmlSerializer.XmlNumberFormatInfo));
            writer.WriteAttributeString("Ry", Ry.ToString(XmlSerializer.XmlNumberFormatInfo));
            writer.WriteAttributeString("Style", DashStyle.ToString());
        }

        #endregion
    }
}
