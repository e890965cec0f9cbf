namespace DYMO.CALROREX.Runtime
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using System.Windows;
    using System.Windows.Media;

    using DYMO.Common;
    using XmlSerializer = DYMO.Common.XmlSerializer;

    /// <summary>
    /// Class representing the fold line draw command.
    /// </summary>
    [XmlRoot("FoldLine")]
    public class FoldLineDrawCommand
        : IDrawCommand, IEquatable<FoldLineDrawCommand>, IXmlSerializable
    {
        /// <summary>
        /// The two points and the dash style are the whole state of a fold line. Equals compares
        /// exactly these three, and Save, WriteXml and ReadXml each handle exactly these three. A
        /// new field must be added to all four, or the command no longer round-trips or compares
        /// correctly.
        /// </summary>
        private Point _fromPoint;
        private Point _toPoint;
        private DashStyle _dashStyle;

        /// <summary>
        /// Gets the from point.
        /// </summary>
        /// <value>The from point.</value>
        public Point FromPoint
        {
            get
            {
                return _fromPoint;
            }
        }

        /// <summary>
        /// Gets the to point.
        /// </summary>
        /// <value>The to point.</value>
        public Point ToPoint
        {
            get
            {
                return _toPoint;
            }
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="FoldLineDrawCommand"/> class from being created.
        /// </summary>
        private FoldLineDrawCommand()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FoldLineDrawCommand"/> class.
        /// </summary>
        /// <param name="fromPoint">The from point.</param>
        /// <param name="toPoint">To point.</param>
        /// <param name="dashStyle">The dash style.</param>
        public FoldLineDrawCommand(Point fromPoint, Point toPoint, DashStyle dashStyle)
            : base()
        {
            _fromPoint = fromPoint;
            _toPoint = toPoint;
            _dashStyle = dashStyle;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FoldLineDrawCommand"/> class.
        /// </summary>
        /// <param name="x1">The x1 coordinate.</param>
        /// <param name="y1">The y1 coordinate.</param>
        /// <param name="x2">The x2 coordinate.</param>
        /// <param name="y2">The y2 coordinate.</param>
        /// <param name="dashStyle">The dash style.</param>
        public FoldLineDrawCommand(double x1, double y1, double x2, double y2, DashStyle dashStyle)
            : base()
        {
            // The four coordinates are stored as two points, so this overload and the Point
            // overload give equal commands for the same values.
            _fromPoint = new Point(x1, y1);
            _toPoint = new Point(x2, y2);
            _dashStyle = dashStyle;
        }

        /// <summary>
        /// Gets the geometry for this draw command.
        /// </summary>
        /// <returns>The geometry.</returns>
        public Geometry GetGeometry()
        {
            // A new LineGeometry is built from the stored points on every call, so a caller can
            // freeze or transform it without touching this command.
            return new LineGeometry(_fromPoint, _toPoint);
        }

        /// <summary>
        /// Gets a value indicating whether this draw command supports fills.
        /// </summary>
        /// <value><c>true</c> if this instance is fill supported; otherwise, <c>false</c>.</value>
        public bool IsFillSupported
        {
            // Line doesn't support fill.
            get { return false; }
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
        /// Saves the specified composer.
        /// </summary>
        /// <param name="composer">The composer.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1"), SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.Collections.Generic.KeyValuePair`2.#ctor(System.String,System.String)")]
        public void Save(XmlComposer composer)
        {
            // The attribute names X1, Y1, X2, Y2 and Style must match the ones ReadXml looks for,
            // or saved labels no longer load. Numbers here use the composer's
            // NumberFormatProvider, while WriteXml uses XmlSerializer.XmlNumberFormatInfo.
            composer.Add("FoldLine", new[]
                                      {
                                          new KeyValuePair<string, string>("X1", _fromPoint.X.ToString(composer.NumberFormatProvider)),
                                          new KeyValuePair<string, string>("Y1", _fromPoint.Y.ToString(composer.NumberFormatProvider)),
                                          new KeyValuePair<string, string>("X2", _toPoint.X.ToString(composer.NumberFormatProvider)),
                                          new KeyValuePair<string, string>("Y2", _toPoint.Y.ToString(composer.NumberFormatProvider)),
                                          new KeyValuePair<string, string>("Style", _dashStyle.ToString())
                                      });
        }

        #region Equatable members

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="other">The object to compare with the current object.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public bool Equals(FoldLineDrawCommand other)
        {
            // The reference check is a fast path. The null check comes second so that Equals(null)
            // returns false without reading fields of a null object.
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other == null)
            {
                return false;
            }

            // Point.Equals compares coordinates exactly, with no tolerance. A value that changes
            // by rounding through a number format therefore compares unequal after a save and
            // load.
            return
                _fromPoint.Equals(other._fromPoint) &&
                _toPoint.Equals(other._toPoint) &&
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
            // Every attribute is required. GetAttribute returns null for a missing one, and
            // double.Parse then throws, so an incomplete element fails the read instead of
            // defaulting to zero.
            double x1 = double.Parse(reader.GetAttribute("X1"), XmlSerializer.XmlNumberFormatInfo);
            double y1 = double.Parse(reader.GetAttribute("Y1"), XmlSerializer.XmlNumberFormatInfo);
            double x2 = double.Parse(reader.GetAttribute("X2"), XmlSerializer.XmlNumberFormatInfo);
            double y2 = double.Parse(reader.GetAttribute("Y2"), XmlSerializer.XmlNumberFormatInfo);
            _fromPoint = new Point(x1, y1);
            _toPoint = new Point(x2, y2);
            // Style is read back by enum name, matching DashStyle.ToString() on the write side.
            // Enum.Parse here is case-sensitive and also accepts a numeric string.
            _dashStyle = (DashStyle)Enum.Parse(typeof(DashStyle), reader.GetAttribute("Style"));
        }

        /// <summary>
        /// This type follows the contract of <see cref="IXmlSerializable"/>.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // These names and formats must stay in step with ReadXml and Save, so that files
            // written by either path read back the same way.
            writer.WriteAttributeString("X1", FromPoint.X.ToString(XmlSerializer.XmlNumberFormatInfo));
            writer.WriteAttributeString("Y1", FromPoint.Y.ToString(XmlSerializer.XmlNumberFormatInfo));
            writer.WriteAttributeString("X2", ToPoint.X.ToString(XmlSerializer.XmlNumberFormatInfo));
            writer.WriteAttributeString("Y2", ToPoint.Y.ToString(XmlSerializer.XmlNumberFormatInfo));
            writer.WriteAttributeString("Style", DashStyle.ToString());
        }

        #endregion
    }
}
