/*
 * Holds a drawable path as an ordered list of shape elements (rectangles, rounded rectangles,
 * lines, line-tos and arcs) plus a WPF fill rule, and turns it into a Geometry. GetGeometry walks
 * the list in order with the private PathVisitor, which appends each element to one shared
 * PathGeometry, so element order decides how segments chain. The command and each nested element
 * type can be written two ways: through XmlComposer via Save, or through IXmlSerializable via
 * ReadXml/WriteXml, using the same element and attribute names. Equality compares the fill rule
 * and then the elements pair by pair in list order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using DYMO.Common;
using System.Xml.Schema;
using XmlSerializer = DYMO.Common.XmlSerializer;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// Represents a <see cref="Path"/> command
    /// </summary>
    [XmlRoot("Path")]
    public class PathDrawCommand : IDrawCommand, IEquatable<PathDrawCommand>, IXmlSerializable
    {
        /// <summary>
        /// Path element visitor interface
        /// </summary>
        public interface IPathElementVisitor
        {
            /// <summary/>
            void VisitRectangle(RectangleElement element);
            /// <summary/>
            void VisitRoundRect(RoundRectangleElement element);
            /// <summary/>
            void VisitLine(LineElement element);
            /// <summary/>
            void VisitLineTo(LineToElement element);
            /// <summary/>
            void VisitArc(ArcElement element);
        }

        /// <summary>
        /// Path element interface
        /// </summary>
        public interface IPathElement
        {
            /// <summary/>
            void Visit(IPathElementVisitor visitor);

            /// <summary>
            /// Writes this element as one child entry of the composer it is given;
            /// PathDrawCommand.Save hands every element the same composer, which is nested under
            /// the Path entry.
            /// </summary>
            void Save(XmlComposer composer);
        }

        /// <summary>
        /// Path visitor class
        /// </summary>
        private class PathVisitor : IPathElementVisitor
        {
            /// <summary>
            /// The single geometry every Visit call adds to; Result exposes this same instance, so
            /// the visitor is meant for one pass over one element list.
            /// </summary>
            private readonly PathGeometry _result;

            /// <summary>
            /// Geometry that is build by path commands
            /// </summary>
            public Geometry Result
            {
                get { return _result; }
            }

            /// <summary/>
            public PathVisitor(FillRule fillMode)
            {
                // The fill rule is set once here and governs how overlapping figures added later
                // are filled.
                _result = new PathGeometry();
                _result.FillRule = fillMode;
            }

            /// <summary/>
            public void VisitRectangle(RectangleElement element)
            {
                // PathGeometry.AddGeometry converts the rectangle into its own figure(s) and
                // appends them to Figures, so the rectangle does not join the figure that line and
                // arc segments extend.
                _result.AddGeometry(new RectangleGeometry(element.Rect));
            }

            /// <summary/>
            public void VisitRoundRect(RoundRectangleElement element)
            {
				// Rx and Ry are the corner ellipse radii passed straight to RectangleGeometry;
				// zero gives square corners.
				_result.AddGeometry(new RectangleGeometry(element.Rect, element.Rx, element.Ry));
            }

            /// <summary/>
            public void VisitLine(LineElement element)
            {
                // Both segments are appended to the last figure in the geometry, so consecutive
                // Line, LineTo and Arc elements form one connected outline.
                PathFigure currentFigure = GetPathFigure();

                currentFigure.Segments.Add(new LineSegment(element.FromPoint, true));

                // The first segment runs from the figure's current end to FromPoint and this one
                // on to ToPoint; each segment is stroked (isStroked true).
                currentFigure.Segments.Add(new LineSegment(element.ToPoint, true));
            }

            /// <summary/>
            public void VisitLineTo(LineToElement element)
            {
                PathFigure currentFigure = GetPathFigure();

                // Extends the last figure from its current end point to ToPoint; with an empty
                // geometry it starts the figure created by GetPathFigure.
                currentFigure.Segments.Add(new LineSegment(element.ToPoint, true));
            }

            /// <summary>
            /// Returns the last figure in Figures, creating one only when the geometry has none;
            /// because AddGeometry also appends figures, the last figure can be one added for a
            /// preceding rectangle, and segments then extend that figure.
            /// </summary>
            private PathFigure GetPathFigure()
            {
                PathFigure currentFigure;
                if (_result.Figures.Count > 0)
                {
                    currentFigure = _result.Figures[_result.Figures.Count - 1];
                }
                else
                {
                    // StartPoint is not set here, so the new figure starts at the PathFigure
                    // default of (0,0) and the first segment is drawn from there.
                    currentFigure = new PathFigure();

                    // A closed figure gets an implicit segment back to its start point when
                    // rendered and filled.
                    currentFigure.IsClosed = true;

                    _result.Figures.Add(currentFigure);
                }
                return currentFigure;
            }

            /// <summary/>
            public void VisitArc(ArcElement element)
            {
                PathFigure currentFigure = GetPathFigure();

                // Converts the start angle from degrees to radians and places the point on the
                // circle; Y is subtracted because screen Y grows downward, so angles turn
                // counterclockwise on screen. Example: center (10,10), radius 5, start 0 gives
                // (15,10). This line segment links the figure's current end to the arc start.
                currentFigure.Segments.Add(new LineSegment(new Point(element.Center.X + element.Radius * Math.Cos(element.StartAngle * Math.PI / 180), element.Center.Y - element.Radius * Math.Sin(element.StartAngle * Math.PI / 180)), true));

                // The end point is computed the same way: end 90 with the example above gives
                // (10,5). A circular arc uses equal radii, no rotation and isLargeArc false, so
                // the shorter of the two possible arcs is drawn. Start minus end > 0 picks
                // Clockwise, otherwise Counterclockwise; 0 - 90 = -90 gives Counterclockwise.
                currentFigure.Segments.Add(new ArcSegment(new Point(element.Center.X + element.Radius * Math.Cos(element.EndAngle * Math.PI / 180), element.Center.Y - element.Radius * Math.Sin(element.EndAngle * Math.PI / 180)), 
                    new Size(element.Radius, element.Radius), 0, false, (element.StartAngle - element.EndAngle > 0 ? SweepDirection.Clockwise : SweepDirection.Counterclockwise), true));
            }
        }

        /// <summary>
        /// Element order is significant: GetGeometry, Save, WriteXml and Equals all walk this list
        /// in sequence.
        /// </summary>
        private List<IPathElement> _elements;
        private FillRule _fillMode;

        /// <summary>
        /// Elements
        /// </summary>
        public IEnumerable<IPathElement> Elements
        {
            get { return _elements; }
        }

        /// <summary>
        /// Fill mode
        /// </summary>
        public FillRule FillMode
        {
            get { return _fillMode; }
        }

        //For serialization
        private PathDrawCommand()
        {
        }

        /// <summary/>
        public PathDrawCommand(IEnumerable<IPathElement> elements, FillRule fillMode)
        {
            // Copies the sequence into a private list so later changes to the caller's collection
            // do not alter the command; a null sequence throws ArgumentNullException from the List
            // constructor.
            _elements = new List<IPathElement>(elements);

            _fillMode = fillMode;
        }

        /// <summary/>
        public Geometry GetGeometry()
        {
            // A new visitor, and therefore a new PathGeometry, is built on each call, so returned
            // geometries are independent of one another.
            var pathVisitor = new PathVisitor(_fillMode);

            foreach (IPathElement el in _elements)
            {
                el.Visit(pathVisitor);
            }

            // With no elements the result is an empty PathGeometry carrying only the fill rule.
            return pathVisitor.Result;
        }

        /// <summary/>
        public bool IsFillSupported
        {
            // Path geometry can be filled whatever its elements, so this is constant.
            get { return true; }
        }

        /// <summary>
        /// The dash style is fixed to solid; nothing in the elements affects it.
        /// </summary>
        [NoCoverage]
        public DashStyle DashStyle
        {
            [NoCoverage]
            get { return DashStyle.Solid; }
        }

        #region ISmartSerializable members

        /// <summary/>
        public void Save(XmlComposer composer)
        {
            // The Add result for the Path entry is wrapped in a child composer linked to the
            // parent; FillMode and then each element are written through it, so they appear inside
            // the Path entry.
            var elementComposer = new XmlComposer(composer.Add("Path"), composer);
            elementComposer.Add("FillMode", FillMode.ToString());            

            // Elements are saved in list order, which ReadXml-style loaders must keep to rebuild
            // the same outline.
            foreach (var element in _elements)
            {
                element.Save(elementComposer);
            }
        }

        #endregion

        /// <summary>
        /// Rectangle element
        /// </summary>
        [XmlRoot("Rectangle")]
        public class RectangleElement : IPathElement, IEquatable<RectangleElement>, IXmlSerializable
        {
            private Rect _rect;

            /// <summary/>
            public Rect Rect
            {
                get { return _rect; }
            }

            //For serialization
            private RectangleElement()
            {
            }

            /// <summary/>
            public RectangleElement(Rect rect)
            {
                _rect = rect;
            }

            /// <summary/>
            public RectangleElement(double x, double y, double width, double height)
            {
                // Rect rejects a negative width or height with an ArgumentException, so such input
                // fails here rather than at drawing time.
                _rect = new Rect(x, y, width, height);
            }

            /// <summary/>
            public void Visit(IPathElementVisitor visitor)
            {
                visitor.VisitRectangle(this);
            }

            #region ISmartSerializable members

            /// <summary>
            /// Hands the Rect itself to the composer, which decides how it is formatted, unlike the
            /// other elements that pass explicit attribute strings.
            /// </summary>
            public void Save(XmlComposer composer)
            {
				composer.Add("Rectangle", _rect);
            }

            #endregion

            #region IEquatable members

            /// <summary>
            /// Reference equality short-circuits, null is unequal, and otherwise Rect.Equals
            /// compares X, Y, Width and Height exactly.
            /// </summary>
            public bool Equals(RectangleElement other)
            {
                if ((object)this == (object)other)
                    return true;

                if ((object)other == null)
                    return false;

                return _rect.Equals(other._rect);
            }

            #endregion

			#region IXmlSerializable Members
		    public XmlSchema GetSchema()
            {
                return null;
            }
            
            public void ReadXml(XmlReader reader)
            {
                // Each attribute must be present and parse as a number in the shared XML number
                // format; a missing attribute gives null to Double.Parse, which throws.
                double x = Double.Parse(reader.GetAttribute("X"), XmlSerializer.XmlNumberFormatInfo);
                double y = Double.Parse(reader.GetAttribute("Y"), XmlSerializer.XmlNumberFormatInfo);
                double width = Double.Parse(reader.GetAttribute("Width"), XmlSerializer.XmlNumberFormatInfo);
                double height = Double.Parse(reader.GetAttribute("Height"), XmlSerializer.XmlNumberFormatInfo);
                _rect = new Rect(x, y, width, height);
            }

            public void WriteXml(XmlWriter writer)
            {
                // Writes the same four attribute names ReadXml reads, so a written element
                // round-trips to an equal Rect.
                writer.WriteAttributeString("X", Rect.X.ToString(XmlSerializer.XmlNumberFormatInfo));
                writer.WriteAttributeString("Y", Rect.Y.ToString(XmlSerializer.XmlNumberFormatInfo));
                writer.WriteAttributeString("Width", Rect.Width.ToString(XmlSerializer.XmlNumberFormatInfo));
                writer.WriteAttributeString("Height", Rect.Height.ToString(XmlSerializer.XmlNumberFormatInfo));
            }
            #endregion
		}

        /// <summary>
        /// Line element
        /// </summary>
        [XmlRoot("Line")]
        public class LineElement : IPathElement, IEquatable<LineElement>, IXmlSerializable
        {
            private Point _fromPoint;

            private Point _toPoint;

            /// <summary>
            /// ToPoint
            /// </summary>
            public Point ToPoint
            {
                get { return _toPoint; }
            }

            /// <summary>
            /// FromPoint
            /// </summary>
            public Point FromPoint
            {
                get { return _fromPoint; }
            }

            //For serialization
            private LineElement()
            {
            }

            /// <summary/>
            public LineElement(Point fromPoint, Point toPoint)
            {
                _fromPoint = fromPoint;

                _toPoint = toPoint;
            }

            /// <summary/>
            public LineElement(double x1, double y1, double x2, double y2)
            {
                _fromPoint = new Point(x1, y1);

                _toPoint = new Point(x2, y2);
            }

            /// <summary/>
            public void Visit(IPathElementVisitor visitor)
            {
                visitor.VisitLine(this);
            }

            #region Equals

            #region IEquatable members

            public bool Equals(LineElement other)
            {
                if ((object)this == (object)other)
                    return true;

                if ((object)other == null)
                    return false;

                // Point equality compares X and Y exactly as doubles, so values that differ only
                // by rounding are unequal.
                return _fromPoint == other._fromPoint && _toPoint == other._toPoint;
            }
            #endregion

            #endregion

            #region ISmartSerializable Members
            public void Save(XmlComposer composer)
            {
                // Attribute names X1, Y1, X2, Y2 match ReadXml and WriteXml; numbers use the
                // composer's format provider rather than XmlSerializer.XmlNumberFormatInfo.
                composer.Add("Line", new []
						{
							new KeyValuePair<string, string>("X1", _fromPoint.X.ToString(composer.NumberFormatProvider)),
							new KeyValuePair<string, string>("Y1", _fromPoint.Y.ToString(composer.NumberFormatProvider)),
							new KeyValuePair<string, string>("X2", _toPoint.X.ToString(composer.NumberFormatProvider)),
							new KeyValuePair<string, string>("Y2", _toPoint.Y.ToString(composer.NumberFormatProvider)),
						});
            }
            #endregion


			#region IXmlSerializable Members
		    public XmlSchema GetSchema()
            {
                return null;
            }
            
            public void ReadXml(XmlReader reader)
            {
                // Rebuilds both points from four required attributes; a missing or non-numeric
                // attribute makes Double.Parse throw.
                double x1 = Double.Parse(reader.GetAttribute("X1"), XmlSerializer.XmlNumberFormatInfo);
                double y1 = Double.Parse(reader.GetAttribute("Y1"), XmlSerializer.XmlNumberFormatInfo);
                double x2 = Double.Parse(reader.GetAttribute("X2"), XmlSerializer.XmlNumberFormatInfo);
                double y2 = Double.Parse(reader.GetAttribute("Y2"), XmlSerializer.XmlNumberFormatInfo);
                _fromPoint = new Point(x1, y1);
                _toPoint = new Point(x2, y2);

            }

            public void WriteXml(XmlWriter writer)
            {
                writer.WriteAttributeString("X1", FromPoint.X.ToString(XmlSerializer.XmlNumberFormatInfo));
                writer.WriteAttributeString("Y1", FromPoint.Y.ToString(XmlSerializer.XmlNumberFormatInfo));
                writer.WriteAttributeString("X2", ToPoint.X.ToString(XmlSerializer.XmlNumberFormatInfo));
                writer.WriteAttributeString("Y2", ToPoint.Y.ToString(XmlSerializer.XmlNumberFormatInfo));
            }
            #endregion
		}

        /// <summary>
        /// LineTo element
        /// </summary>
        [XmlRoot("LineTo")]
        public class LineToElement : IPathElement, IEquatable<LineToElement>, IXmlSerializable
        {
            private Point _toPoint;

            /// <summary>
            /// ToPoint
            /// </summary>
            public Point ToPoint
            {
                get { return _toPoint; }
            }

            //For serialization
            private LineToElement()
            {
            }

            /// <summary/>
            public LineToElement(Point toPoint)
            {
                _toPoint = toPoint;
            }

            /// <summary/>
            public LineToElement(double x, double y)
            {
                _toPoint = new Point(x, y);
            }

            /// <summary/>
            public void Visit(IPathElementVisitor visitor)
            {
                visitor.VisitLineTo(this);
            }

            #region ISmartSerializable Members
            public void Save(XmlComposer composer)
            {
                // Only the end point is stored, since a LineTo always continues from wherever the
                // current figure ends.
                composer.Add("LineTo", new []
						{
							new KeyValuePair<string, string>("X", _toPoint.X.ToString(composer.NumberFormatProvider)),
							new KeyValuePair<string, string>("Y", _toPoint.Y.ToString(composer.NumberFormatProvider)),
						});
            }
            #endregion

            #region Equals

            #region IEquatable members

            public bool Equals(LineToElement other)
            {
                if ((object)this == (object)other)
                    return true;

                if ((object)other == null)
                    return false;

                // Compares the single end point exactly; reference and null checks come first.
                return _toPoint == other._toPoint;
            }
            #endregion

            #endregion

			#region IXmlSerializable Members
		    public XmlSchema GetSchema()
            {
                return null;
            }

            public void ReadXml(XmlReader reader)
            {
                // Both X and Y attributes are required; either one missing makes Double.Parse
                // throw.
                double x = Double.Parse(reader.GetAttribute("X"), XmlSerializer.XmlNumberFormatInfo);
                double y = Double.Parse(reader.GetAttribute("Y"), XmlSerializer.XmlNumberFormatInfo);
                _toPoint = new Point(x, y);
            }

            public void WriteXml(XmlWriter writer)
            {
                writer.WriteAttributeString("X", _toPoint.X.ToString(XmlSerializer.XmlNumberFormatInfo));
                writer.WriteAttributeString("Y", _toPoint.Y.ToString(XmlSerializer.XmlNumberFormatInfo));
            }
            #endregion
		}

        /// <summary>
        /// Arc element
        /// </summary>
        [XmlRoot("Arc")]
        public class ArcElement : IPathElement, IEquatable<ArcElement>, IXmlSerializable
        {
            /// <summary>
            /// Center of the circle the arc lies on, in the same coordinate space as the other
            /// elements.
            /// </summary>
            private Point _center;

            private double _radius;

            /// <summary>
            /// Start and end angles are in degrees; PathVisitor converts them to radians and
            /// measures them counterclockwise on screen from the positive X axis.
            /// </summary>
            private double _startAngle;

            private double _endAngle;

            //For serialization
            private ArcElement()
            {
            }

            /// <summary/>
            public ArcElement(Point center, double radius, double startAngle, double endAngle)
            {
                _center = center;

                _radius = radius;

                _startAngle = startAngle;

                _endAngle = endAngle;
            }

            /// <summary/>
            public ArcElement(double centerX, double centerY, double radius, double startAngle, double endAngle)
            {
                _center = new Point(centerX, centerY);

                _radius = radius;

                _startAngle = startAngle;

                _endAngle = endAngle;
            }

            /// <summary>
            /// Center
            /// </summary>
            public Point Center
            {
                get { return _center; }
            }

            /// <summary>
            /// Radius
            /// </summary>
            public double Radius
            {
                get { return _radius; }
            }

            /// <summary>
            /// StartAngle
            /// </summary>
            public double StartAngle
            {
                get { return _startAngle; }
            }

            /// <summary>
            /// EndAngle
            /// </summary>
            public double EndAngle
            {
                get { return _endAngle; }
            }

            /// <summary/>
            public void Visit(IPathElementVisitor visitor)
            {
                visitor.VisitArc(this);
            }

            #region ISmartSerializable Members

            public void Save(XmlComposer composer)
            {
                // Five attributes, CenterX, CenterY, Radius, StartAngle and EndAngle, are the same
                // names ReadXml expects.
                composer.Add("Arc", new[]
						{
							new KeyValuePair<string, string>("CenterX", _center.X.ToString(composer.NumberFormatProvider)),
							new KeyValuePair<string, string>("CenterY",_center.Y.ToString(composer.NumberFormatProvider)),
							new KeyValuePair<string, string>("Radius",_radius.ToString(composer.NumberFormatProvider)),
							new KeyValuePair<string, string>("StartAngle",_startAngle.ToString(composer.NumberFormatProvider)),
							new KeyValuePair<string, string>("EndAngle",_endAngle.ToString(composer.NumberFormatProvider)),
                        });
            }
            #endregion

            #region Equals

            #region IEquatable members

			public bool Equals(ArcElement other)
			{
				if ((object)this == (object)other)
					return true;

				if ((object)other == null)
					return false;

				// All four values must match exactly as doubles; an arc from 0 to 90 is not equal
				// to one from 90 to 0.
				return _center == other._center && _radius == other._radius && _startAngle == other._startAngle && _endAngle == other._endAngle;
			}
            #endregion

            #endregion

			#region IXmlSerializable Members
		    public XmlSchema GetSchema()
            {
                return null;
            }

            public void ReadXml(XmlReader reader)
            {
                // Center, radius and both angles are read from required attributes in the shared
                // XML number format.
                double x = Double.Parse(reader.GetAttribute("CenterX"), XmlSerializer.XmlNumberFormatInfo);
                double y = Double.Parse(reader.GetAttribute("CenterY"), XmlSerializer.XmlNumberFormatInfo);
                _center = new Point(x, y);
                _radius = Double.Parse(reader.GetAttribute("Radius"), XmlSerializer.XmlNumberFormatInfo);
                _startAngle = Double.Parse(reader.GetAttribute("StartAngle"), XmlSerializer.XmlNumberFormatInfo);
                _endAngle = Double.Parse(reader.GetAttribute("EndAngle"), XmlSerializer.XmlNumberFormatInfo);

            }

            public void WriteXml(XmlWriter writer)
            {
                writer.WriteAttributeString("CenterX", _center.X.ToString(XmlSerializer.XmlNumberFormatInfo));
                writer.WriteAttributeString("CenterY", _center.Y.ToString(XmlSerializer.XmlNumberFormatInfo));
                writer.WriteAttributeString("Radius", _radius.ToString(XmlSerializer.XmlNumberFormatInfo));
                writer.WriteAttributeString("StartAngle", _startAngle.ToString(XmlSerializer.XmlNumberFormatInfo));
                writer.WriteAttributeString("EndAngle", _endAngle.ToString(XmlSerializer.XmlNumberFormatInfo));
            }
            #endregion


		}

        /// <summary>
        /// RoundRectangle element
        /// </summary>
        [XmlRoot("RoundRectangle")]
        public class RoundRectangleElement : IPathElement, IEquatable<RoundRectangleElement>, IXmlSerializable
        {
            /// <summary>
            /// Rectangle bounds; Rx and Ry below are the corner ellipse radii handed to
            /// RectangleGeometry.
            /// </summary>
            private Rect _rect;

            private double _rx;

            private double _ry;

            /// <summary/>
            public Rect Rect
            {
                get { return _rect; }
            }

            /// <summary/>
            public double Rx
            {
                get { return _rx; }
            }

            /// <summary/>
            public double Ry
            {
                get { return _ry; }
            }

            //For serialization
            private RoundRectangleElement()
            {
            }

            /// <summary/>
            public RoundRectangleElement(Rect rect, double rx, double ry)
            {
                _rect = rect;

                _rx = rx;

                _ry = ry;
            }

            /// <summary/>
            public RoundRectangleElement(double x, double y, double width, double height, double rx, double ry)
            {
                _rect = new Rect(x, y, width, height);

                _rx = rx;

                _ry = ry;
            }

            /// <summary/>
            public void Visit(IPathElementVisitor visitor)
            {
                visitor.VisitRoundRect(this);
            }

            #region ISmartSerializable members

            public void Save(XmlComposer composer)
            {
                // Writes bounds and radii as six separate attributes, the layout ReadXml and
                // WriteXml also use.
                composer.Add("RoundRectangle", new[]
						{
							new KeyValuePair<string, string>("X", _rect.X.ToString(composer.NumberFormatProvider)),
							new KeyValuePair<string, string>("Y", _rect.Y.ToString(composer.NumberFormatProvider)),
							new KeyValuePair<string, string>("Width", _rect.Width.ToString(composer.NumberFormatProvider)),
							new KeyValuePair<string, string>("Height", _rect.Height.ToString(composer.NumberFormatProvider)),
							new KeyValuePair<string, string>("Rx", _rx.ToString(composer.NumberFormatProvider)),
							new KeyValuePair<string, string>("Ry", _ry.ToString(composer.NumberFormatProvider)),
						});
            }

            #endregion

            #region IEquatable members

            public bool Equals(RoundRectangleElement other)
            {
                if ((object)this == (object)other)
                    return true;

                if (other == null)
                    return false;

                // Bounds compare through Rect.Equals and both radii must match exactly.
                return _rect.Equals(other._rect) && _rx == other._rx && _ry == other._ry;
            }

			#endregion
			#region IXmlSerializable Members
		    public XmlSchema GetSchema()
            {
                return null;
            }
            
            public void ReadXml(XmlReader reader)
            {
                // Bounds are rebuilt first, then the two radii; all six attributes are required.
                double x = Double.Parse(reader.GetAttribute("X"), XmlSerializer.XmlNumberFormatInfo);
                double y = Double.Parse(reader.GetAttribute("Y"), XmlSerializer.XmlNumberFormatInfo);
                double width = Double.Parse(reader.GetAttribute("Width"), XmlSerializer.XmlNumberFormatInfo);
                double height = Double.Parse(reader.GetAttribute("Height"), XmlSerializer.XmlNumberFormatInfo);
                _rect = new Rect(x, y, width, height);

                _rx = Double.Parse(reader.GetAttribute("Rx"), XmlSerializer.XmlNumberFormatInfo);
                _ry = Double.Parse(reader.GetAttribute("Ry"), XmlSerializer.XmlNumberFormatInfo);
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
            #endregion
		}

        #region IEquatable members

        /// <summary>
        /// Two commands are equal when fill rules match and every element matches the one at the
        /// same index.
        /// </summary>
        public bool Equals(PathDrawCommand other)
        {
            if ((object)this == (object)other)
                return true;

            if ((object)other == null)
                return false;

            // Cheap checks first: differing element counts or fill rules decide the result without
            // comparing elements.
            if (_elements.Count != other._elements.Count || _fillMode != other._fillMode)
                return false;

            for (int i = 0; i < _elements.Count; i++)
            {
                // Elements are compared pairwise in order through Utils.ObjEquals, so the same
                // elements in another order make the commands unequal.
                if (!Utils.ObjEquals(_elements[i], other._elements[i]))
                    return false;
            }
            return true;
        }

        #endregion

        #region IXmlSerializable Members
        public XmlSchema GetSchema()
        {
            return null;
        }
        
        /// <summary>
        /// Expects the reader on the FillMode element, which WriteXml writes first, then reads
        /// sibling elements until the enclosing end element.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            // ReadElementString returns the element text and moves past it; Enum.Parse matches the
            // FillRule name that WriteXml stored with ToString, such as EvenOdd or Nonzero.
            _fillMode = (FillRule) Enum.Parse(typeof (FillRule), reader.ReadElementString());
            _elements = new List<IPathElement>();
            // Each pass handles one child element, choosing the element type by matching its name
            // against the XmlRoot names of the nested classes.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                IPathElement element = null;
                if (reader.Name.Equals("Arc"))
                {
                    element = XMLSerializationHelpers.Deserialize<ArcElement>(reader);   
                }
                else if (reader.Name.Equals("Line"))
                {
                    element = XMLSerializationHelpers.Deserialize<LineElement>(reader);
                }
                else if (reader.Name.Equals("LineTo"))
                {
                    element = XMLSerializationHelpers.Deserialize<LineToElement>(reader); 
                }
                else if (reader.Name.Equals("Rectangle"))
                {
                    element = XMLSerializationHelpers.Deserialize<RectangleElement>(reader); 
                }
                else if (reader.Name.Equals("RoundRectangle"))
                {
                    element = XMLSerializationHelpers.Deserialize<RoundRectangleElement>(reader);
                }

                // Elements are appended in document order, which GetGeometry later relies on.
                _elements.Add(element);
                
                // Advances past the node just handled so the next loop test sees the following
                // element or the closing tag.
                reader.Read();
            }
        }

        /// <summary>
        /// Writes FillMode first and then the elements in list order, the layout ReadXml reads
        /// back.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            // FillRule.ToString gives the enum name, which ReadXml turns back into a value with
            // Enum.Parse.
            writer.WriteElementString("FillMode", FillMode.ToString());
            foreach (IPathElement el in _elements)
            {
                // Each element is serialized under its concrete type so its XmlRoot name and
                // attributes are used; an IPathElement of any other type writes nothing.
                if (el is ArcElement)
                    XMLSerializationHelpers.Serialize(writer, el as ArcElement);
                else if (el is LineElement)
                    XMLSerializationHelpers.Serialize(writer, el as LineElement);
                else if (el is LineToElement)
                    XMLSerializationHelpers.Serialize(writer, el as LineToElement);
                else if (el is RectangleElement)
                    XMLSerializationHelpers.Serialize(writer, el as RectangleElement);
                else if (el is RoundRectangleElement)
                    XMLSerializationHelpers.Serialize(writer, el as RoundRectangleElement);
            }
            
        }
        #endregion
    }
}
