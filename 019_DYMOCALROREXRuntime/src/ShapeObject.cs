/*
 * Represents a label element that draws a single geometric shape (ellipse, rectangle, rounded
 * rectangle, diamond, triangle, or a horizontal or vertical line) with a stroke width, dash
 * pattern, line alignment and fill color. Settings arrive through the constructors, the
 * XmlRetriever constructor, or the XmlSerializer-facing properties, and leave through Serialize.
 * The tag constants tie those paths to the change notifications that the setters raise.
 * RenderOnePart reads the fields at draw time, clamps the stroke to the render bounds and fetches
 * dash arrays from a ShapeStrokeStyle table held by each object. Cloning and equality copy and
 * compare the shape-specific fields on top of what the base class handles.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    [SerializationName("ShapeObject")]
    public class ShapeObject : LabelObject, IEquatable<ShapeObject>
    {
        #region Fields
        /// <summary>
        /// These tag strings serve two purposes: they are the element names used when reading and
        /// writing through XmlRetriever and XmlComposer, and they are the property names passed to
        /// OnPropertyChanged, so renaming one changes both the stored format and the notifications.
        /// </summary>
        private const string ShapeTypeTag = @"ShapeType";
        private const string LineWidthTag = @"LineWidth";
        private const string LineAlignmentTag = @"LineAlignment";
        private const string FillColorTag = @"FillColor";

        private ShapeType _shapeType;
        /// <summary>
        /// Stroke width in device-independent units, starting at 1.0 when a constructor does not
        /// set it; rendering clamps it to half the bounds, so the stored value can be larger than
        /// what is drawn.
        /// </summary>
        private double _lineWidth = 1.0;
        /// <summary>
        /// Extra color that ResetToDefaultColors compares the fill against; it is not read by the
        /// XmlRetriever constructor, not written by Serialize and not compared in Equals.
        /// </summary>
        private Color _shapeColors;
        /// <summary>
        /// Fill used by every closed shape; it starts transparent, and ResetToDefaultColors leaves
        /// a transparent fill untouched.
        /// </summary>
        private Color _fillColor = Colors.Transparent;
        private ImageAlignment _lineAlignment = ImageAlignment.Center;
        private ShapeStrokeDashPattern _dashPenPattern;
        /// <summary>
        /// Lookup table from dash pattern to WPF dash array, consulted on each render; CloneWidget
        /// does not copy it, so a clone gets its own table from this initializer.
        /// </summary>
        private ShapeStrokeStyle _shapeStrokeStyle = new ShapeStrokeStyle();

        #endregion

        #region Properties

        /// <summary>
        /// Written as the first serialized element. The setter raises the change notification on
        /// every assignment, even when the value is unchanged, unlike LineWidth and FillColor.
        /// </summary>
        [XmlElement(Order = 0)]
        public ShapeType ShapeType
        {
            get
            {
                return _shapeType;
            }
            set
            {
                _shapeType = value;

                OnPropertyChanged(ShapeTypeTag);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Gives the base an empty name and leaves every shape field at its initializer value: line
        /// width 1.0, transparent fill, centered alignment.
        /// </summary>
        private ShapeObject() : base(String.Empty) { }

        /// <summary>
        /// The public overloads differ only in whether a linked widget name and a line width are
        /// supplied; each passes false for the base's two trailing flags and leaves fill, alignment
        /// and dash pattern at their defaults.
        /// </summary>
        public ShapeObject(
            String name,
            Color backgroundColor,
            Color foregroundColor,
            String linkedWidgetName,
            ShapeType shapeType)
            : base(name, backgroundColor, foregroundColor, linkedWidgetName, false, false)
        {
            this._shapeType = shapeType;
        }

        public ShapeObject(
            String name,
            Color backgroundColor,
            Color foregroundColor,
            ShapeType shapeType)
            : base(name, backgroundColor, foregroundColor, String.Empty, false, false)
        {
            _shapeType = shapeType;
        }

        public ShapeObject(
            String name,
            Color backgroundColor,
            Color foregroundColor,
            ShapeType shapeType,
            double lineWidth)
            : base(name, backgroundColor, foregroundColor, String.Empty, false, false)
        {
            _shapeType = shapeType;
            _lineWidth = lineWidth;
        }

        /// <summary>
        /// Rebuilds a shape from stored XML: the base reads the common fields first, then the four
        /// shape tags are read. The stored width goes through ToPixels with Consts.DipsPerInch, the
        /// reverse direction of the point and twip conversion in Serialize, so change both together
        /// to keep a saved width reading back as the same value. Dash pattern and ShapeColors are
        /// not read here.
        /// </summary>
        public ShapeObject(XmlRetriever xmlRetriever)
            : base(xmlRetriever)
        {
            _shapeType = xmlRetriever.AsEnum<ShapeType>(ShapeTypeTag);
            _lineWidth = xmlRetriever.AsDouble(LineWidthTag).ToPixels(Consts.DipsPerInch);
            _lineAlignment = xmlRetriever.AsEnum<ImageAlignment>(LineAlignmentTag);
            _fillColor = xmlRetriever.AsColor(FillColorTag);
        }

        /// <summary>
        /// Wrapper for inherited private vars when cloning.
        /// </summary>
        protected override LabelObject CloneWidget()
        {
            // Builds the copy through the public constructor so the base fields (name, colors,
            // linked name) come across, then the object initializer copies the private shape
            // fields that no constructor accepts.
            return new ShapeObject(Name, BackgroundColor, ForegroundColor, LinkedObjectName, this.ShapeType)
            {
                _lineWidth = this._lineWidth,
                _lineAlignment = this._lineAlignment,
                _fillColor = this._fillColor,
                _dashPenPattern = this._dashPenPattern,
                _shapeColors = this._shapeColors
            };
        }
        #endregion

        #region Serialization

        /// <summary>
        /// Base fields are written before the shape tags, the same order the reading constructor
        /// uses. The line width is written as DipToPoints followed by ToTwips(72.0), the reverse
        /// direction of the ToPixels call used when reading.
        /// </summary>
        public override void Serialize(XmlComposer xmlComposer)
        {
            base.Serialize(xmlComposer);

            xmlComposer.Add(ShapeTypeTag, _shapeType.ToString());
            xmlComposer.Add(LineWidthTag, Utils.DipToPoints(_lineWidth).ToTwips(72.0));
            xmlComposer.Add(LineAlignmentTag, _lineAlignment.ToString());
            xmlComposer.Add(FillColorTag, _fillColor);
        }

        #endregion

        #region Equality

        /// <summary>
        /// Checks base state through EqualsBase, then line width, shape type, alignment, fill (via
        /// ColorEquals) and dash pattern; ShapeColors and the stroke-style table take no part.
        /// </summary>
        public bool Equals(ShapeObject other)
        {
            if (!EqualsBase(other))
                return false;

            // Line width uses exact double equality, so widths that differ only by rounding after
            // a unit conversion compare unequal.
            return _lineWidth == other._lineWidth
                    && _shapeType == other.ShapeType
                    && _lineAlignment == other._lineAlignment
                    && _fillColor.ColorEquals(other._fillColor)
                    && _dashPenPattern == other._dashPenPattern;
        }
        #endregion

        /// <summary>
        /// Extra colors tied to shape.
        /// </summary>
        [XmlIgnore]
        public Color ShapeColors
        {
            get
            {
                return _shapeColors;
            }
            set
            {
                // Unlike the other shape properties, this setter raises no change notification.
                _shapeColors = value;
            }
        }

        /// <summary>
        /// Gets or sets the line width.
        /// </summary>
        /// <value>Size of the line width.</value>
        [XmlIgnore]
        public double LineWidth
        {
            get
            {
                return _lineWidth;
            }
            set
            {
                // Uses an exact double comparison: only a differing value is stored and announced,
                // so assigning the same width raises nothing.
                if (_lineWidth != value)
                {
                    _lineWidth = value;
                    OnPropertyChanged(LineWidthTag);
                }
            }
        }

        /// <summary>
        /// XmlSerializer-facing wrapper, written as the second element. Each read returns a fresh
        /// XmlLineWidth holding the current width; each write goes through LineWidth, which
        /// announces LineWidth only on a real change, while XmlLineWidth is announced on every set.
        /// </summary>
        [XmlElement(ElementName = "LineWidth", Order = 1)]
        public XmlLineWidth XmlLineWidth
        {
            get
            {
                return new XmlLineWidth() { LineWidth = this.LineWidth };
            }

            set
            {
                this.LineWidth = value.LineWidth;
                OnPropertyChanged("XmlLineWidth");
            }
        }

        /// <summary>
        /// Gets or sets the color of the fill.
        /// </summary>
        /// <value>The color of the fill.</value>
        [XmlIgnore]
        public Color FillColor
        {
            get
            {
                return _fillColor;
            }
            set
            {
                // The != operator compares channel values, so only a different color is stored and
                // announced.
                if (_fillColor != value)
                {
                    _fillColor = value;
                    OnPropertyChanged(FillColorTag);
                }
            }
        }

        /// <summary>
        /// XmlSerializer element for the fill, written fourth by order. The setter converts through
        /// GetColor and routes via FillColor, so FillColor fires only on a real change while
        /// XmlFillColor fires on every set.
        /// </summary>
        [XmlElement(ElementName = "FillColor", Order = 3)]
        public XmlColor XmlFillColor
        {
            get
            {
                return new XmlColor(this.FillColor);
            }

            set
            {
                this.FillColor = value.GetColor();
                OnPropertyChanged("XmlFillColor");
            }
        }

        /// <summary>
        /// Third serialized element; its setter announces on every assignment. RenderOnePart does
        /// not read this value.
        /// </summary>
        [XmlElement(Order = 2)]
        public ImageAlignment LineAlignment
        {
            get
            {
                return _lineAlignment;
            }
            set
            {
                _lineAlignment = value;

                OnPropertyChanged(LineAlignmentTag);
            }
        }

        /// <summary>
        /// If we try to make shapes outlined, it can result in an invalid external CDF.
        /// So we still use the accessors, but if the xml writer sees this property, it should ignore it.
        /// </summary>
        [XmlIgnore]
        public override Boolean IsOutlined
        {
            // Reads always give false and writes are discarded, so callers and base logic that
            // toggle outlining have no effect on shapes.
            get { return false; }
            set { }
        }


        /// <summary>
        /// Attribute form named Stroke that shares _dashPenPattern with DashPenPattern. Both
        /// setters skip unchanged values, but each raises only its own property name, so a listener
        /// on one is not told of changes made through the other.
        /// </summary>
        [XmlAttribute("Stroke")]
        public ShapeStrokeDashPattern XmlDashPenPattern
        {
            get
            {
                return _dashPenPattern;
            }

            set
            {
                if (_dashPenPattern != value)
                {
                    _dashPenPattern = value;
                    OnPropertyChanged("XmlDashPenPattern");
                }
            }
        }
        [XmlIgnore]
        public ShapeStrokeDashPattern DashPenPattern
        {
            get
            {
                return _dashPenPattern;
            }

            set
            {
                if (_dashPenPattern != value)
                {
                    _dashPenPattern = value;
                    OnPropertyChanged("DashPenPattern");
                }
            }
        }

        /// <summary>
        /// Remaps the fill before delegating to the base. A fill equal to ShapeColors becomes the
        /// new background forced opaque; A = 255 changes only the local copy, because Color is a
        /// struct. A fill equal to the current ForegroundColor becomes the new foreground, and a
        /// transparent or any other fill stays as it is. The base always receives
        /// Colors.Transparent as the background, not the value passed in.
        /// </summary>
        public override void ResetToDefaultColors(Color background, Color foreground)
        {
            if (!FillColor.Equals(Colors.Transparent))
            {
                if (FillColor.Equals(ShapeColors))
                {
                    background.A = 255;
                    FillColor = background;
                }
                else if (FillColor.Equals(ForegroundColor))
                {
                    FillColor = foreground;
                }
            }

            // The fill checks above read ForegroundColor before this call runs, so they compare
            // against the foreground in effect before the reset.
            base.ResetToDefaultColors(Colors.Transparent, foreground);
        }

        #region Render

        /// <summary>
        /// Called by the VisualBrush's content to render one's self.
        /// </summary>
        public override void RenderOnePart(LabelObject.RenderParams renderParams)
        {
            DrawingContext dc = renderParams.RenderDrawingContext;
            Size size = renderParams.Bounds.Size;
            // The stroke is clamped first to half the width, then to half the height, so the
            // half-stroke inset used below never pushes a path past the centre. Example: width 10
            // with bounds 12 x 30 gives min(10, 6) = 6, then min(6, 15) = 6, and halfLineWidth 3.
            double lineWidth = Math.Min(_lineWidth, size.Width / 2);
            lineWidth = Math.Min(lineWidth, size.Height / 2);
            double halfLineWidth = lineWidth / 2;
            // Half-extents used as centre coordinates for the diamond and triangle vertices.
            double shortWidth = size.Width / 2;
            double shortHeight = size.Height / 2;

            // Each case builds its own pen from ForegroundColor and chooses the dash cap and
            // DashStyle from _dashPenPattern. WPF dash arrays are measured in multiples of the pen
            // thickness, so the table values scale with the stroke. A pattern missing from the
            // ShapeStrokeStyle table makes the dictionary indexer throw KeyNotFoundException. A
            // shape type with no matching case draws nothing.
            switch (_shapeType)
            {
                case ShapeType.Ellipse:
                    {
                        // Ellipse, diamond and triangle set a flat dash cap for every non-solid,
                        // non-dotted pattern whatever the stroke width.
                        Pen pen = new Pen(new SolidColorBrush(this.ForegroundColor), lineWidth);

                        if (_dashPenPattern == ShapeStrokeDashPattern.DottedLine)
                        {
                            // Round caps turn the zero-length dashes of the dotted entry into dots
                            // whose diameter equals the pen thickness.
                            pen.DashCap = PenLineCap.Round;
                            DoubleCollection coll = _shapeStrokeStyle.GetStyleValue(_dashPenPattern);
                            pen.DashStyle = new System.Windows.Media.DashStyle(coll, 0);
                        }
                        else if (_dashPenPattern != ShapeStrokeDashPattern.SolidLine)
                        {
                            // normally setting dash cap to flat should be the default setting
                            // however, for some reason it's not
                            pen.DashCap = PenLineCap.Flat;
                            DoubleCollection coll = _shapeStrokeStyle.GetStyleValue(_dashPenPattern);
                            pen.DashStyle = new System.Windows.Media.DashStyle(coll, 0);
                        }
                        // The radii are reduced by half the stroke so that the stroke, centred on
                        // the path, ends at the bounds: with bounds 12 x 30 and stroke 6 the radii
                        // are 3 and 12, and 3 + 3 = 6 reaches the half-width exactly.
                        dc.DrawEllipse(
                            new SolidColorBrush(this._fillColor),
                            pen,
                            new Point(size.Width / 2, size.Height / 2),
                            size.Width / 2 - lineWidth / 2,
                            size.Height / 2 - lineWidth / 2);
                        break;
                    }
                case ShapeType.Rectangle:
                    {
                        Pen pen = new Pen(new SolidColorBrush(this.ForegroundColor), lineWidth);

                        if (_dashPenPattern == ShapeStrokeDashPattern.DottedLine)
                        {
                            pen.DashCap = PenLineCap.Round;
                        }
                        else if (_dashPenPattern != ShapeStrokeDashPattern.SolidLine && (lineWidth > 2))
                        {
                            // normally setting dash cap to flat should be the default setting
                            // however, for some reason it's not
                            pen.DashCap = PenLineCap.Flat;                            
                        }

                        // For the rectangle and both line shapes, the flat cap above is set only
                        // for strokes wider than 2, so thinner dashed strokes keep the pen's
                        // default cap, while the dash array is applied for every non-solid
                        // pattern.
                        if (_dashPenPattern != ShapeStrokeDashPattern.SolidLine)
                        {
                            DoubleCollection coll = _shapeStrokeStyle.GetStyleValue(_dashPenPattern);
                            pen.DashStyle = new System.Windows.Media.DashStyle(coll, 0);
                        }

                        // The path is inset by half the stroke on each side and shrunk by one full
                        // stroke: bounds 40 x 20 with stroke 4 give the rect (2, 2, 36, 16), and
                        // the stroke's outer edge lands on the bounds.
                        dc.DrawRectangle(
                            new SolidColorBrush(this._fillColor),
                            pen,
                            new Rect(lineWidth / 2, lineWidth / 2, size.Width - lineWidth, size.Height - lineWidth));
                        break;
                    }
                case ShapeType.HorizontalLine:
                    {
                        // Line shapes clamp the raw _lineWidth to the bounds height only, so a
                        // horizontal line can be as thick as the whole height; the lineWidth > 2
                        // test below uses the separately clamped value.
                        Pen pen = new Pen(new SolidColorBrush(this.ForegroundColor), Math.Min(_lineWidth, size.Height));

                        if (_dashPenPattern == ShapeStrokeDashPattern.DottedLine)
                        {
                            pen.DashCap = PenLineCap.Round;
                        }
                        else if (_dashPenPattern != ShapeStrokeDashPattern.SolidLine && lineWidth > 2)
                        {
                            // normally setting dash cap to flat should be the default setting
                            // however, for some reason it's not
                            pen.DashCap = PenLineCap.Flat;
                        }

                        if (_dashPenPattern != ShapeStrokeDashPattern.SolidLine)
                        {
                            DoubleCollection coll = _shapeStrokeStyle.GetStyleValue(_dashPenPattern);
                            pen.DashStyle = new System.Windows.Media.DashStyle(coll, 0);
                        }

                        // Runs the full width at mid-height.
                        dc.DrawLine(
                            pen,
                            new Point(0, size.Height / 2),
                            new Point(size.Width, size.Height / 2));
                        break;
                    }
                case ShapeType.VerticalLine:
                    {
                        // Clamped to the bounds width, mirroring the horizontal case; the line
                        // runs top to bottom along the vertical centre.
                        Pen pen = new Pen(new SolidColorBrush(this.ForegroundColor), Math.Min(_lineWidth, size.Width));

                        if (_dashPenPattern == ShapeStrokeDashPattern.DottedLine)
                        {
                            pen.DashCap = PenLineCap.Round;
                        }
                        else if (_dashPenPattern != ShapeStrokeDashPattern.SolidLine && lineWidth > 2)
                        {
                            // normally setting dash cap to flat should be the default setting
                            // however, for some reason it's not
                            pen.DashCap = PenLineCap.Flat;
                        }

                        if (_dashPenPattern != ShapeStrokeDashPattern.SolidLine)
                        {
                            DoubleCollection coll = _shapeStrokeStyle.GetStyleValue(_dashPenPattern);
                            pen.DashStyle = new System.Windows.Media.DashStyle(coll, 0);
                        }

                        dc.DrawLine(
                            pen,
                            new Point(size.Width / 2, 0),
                            new Point(size.Width / 2, size.Height));
                        break;
                    }
                case ShapeType.Diamond:
                    {
                        Pen pen = new Pen(new SolidColorBrush(this.ForegroundColor), lineWidth);

                        if (_dashPenPattern == ShapeStrokeDashPattern.DottedLine)
                        {
                            pen.DashCap = PenLineCap.Round;
                            DoubleCollection coll = _shapeStrokeStyle.GetStyleValue(_dashPenPattern);
                            pen.DashStyle = new System.Windows.Media.DashStyle(coll, 0);
                        }
                        else if (_dashPenPattern != ShapeStrokeDashPattern.SolidLine)
                        {
                            pen.DashCap = PenLineCap.Flat;
                            DoubleCollection coll = _shapeStrokeStyle.GetStyleValue(_dashPenPattern);
                            pen.DashStyle = new System.Windows.Media.DashStyle(coll, 0);
                        }

                        // Start and end caps for the closed outline are set flat; dash caps are
                        // handled separately above.
                        pen.EndLineCap = PenLineCap.Flat;
                        pen.StartLineCap = PenLineCap.Flat;

                        // Draw diamond leftpoint -> toppoint -> rightpoint -> bottompoint -> leftpoint
                        Point leftPoint = new Point(0 + halfLineWidth, shortHeight);
                        // Each vertex is pulled half a stroke in from the edge it lies on,
                        // matching the inset used for the ellipse and rectangle.
                        Point topPoint = new Point(shortWidth, 0 + halfLineWidth);
                        Point rightpoint = new Point(size.Width - halfLineWidth, shortHeight);
                        Point bottomPoint = new Point(shortWidth, size.Height - halfLineWidth);

                        StreamGeometry geometry = new StreamGeometry();
                        using (StreamGeometryContext ctx = geometry.Open())
                        {
                            // The figure starts at the left midpoint and is marked filled and
                            // closed, so PolyLineTo needs only the other three vertices; the edge
                            // back to the left point is implied.
                            ctx.BeginFigure(new Point(0 + halfLineWidth, shortHeight), true, true);
                            PointCollection points = new PointCollection { topPoint, rightpoint, bottomPoint };
                            ctx.PolyLineTo(points, true, true);
                        }
                        dc.DrawGeometry(new SolidColorBrush(this._fillColor), pen, geometry);

                        break;
                    }
                case ShapeType.RectangleRounded:
                    {
                        Pen pen = new Pen(new SolidColorBrush(this.ForegroundColor), lineWidth);

                        if (_dashPenPattern == ShapeStrokeDashPattern.DottedLine)
                        {
                            pen.DashCap = PenLineCap.Round;
                            DoubleCollection coll = _shapeStrokeStyle.GetStyleValue(_dashPenPattern);
                            pen.DashStyle = new System.Windows.Media.DashStyle(coll, 0);
                        }
                        else if (_dashPenPattern != ShapeStrokeDashPattern.SolidLine)
                        {
                            // Unlike the ellipse, diamond and triangle, the rounded rectangle sets
                            // a flat dash cap only when the stroke is wider than 2.
                            if (lineWidth > 2)
                            {
                                pen.DashCap = PenLineCap.Flat;
                            }
                            DoubleCollection coll = _shapeStrokeStyle.GetStyleValue(_dashPenPattern);
                            pen.DashStyle = new System.Windows.Media.DashStyle(coll, 0);
                        }

                        // Uses the same inset rectangle as the plain rectangle, with corner radii
                        // fixed at 7 units whatever the size or stroke.
                        dc.DrawRoundedRectangle(
                            new SolidColorBrush(this._fillColor),
                            pen,
                            new Rect(lineWidth / 2, lineWidth / 2, size.Width - lineWidth, size.Height - lineWidth),
                            7, 7);
                        break;
                    }
                case ShapeType.Triangle:
                    {
                        Pen pen = new Pen(new SolidColorBrush(this.ForegroundColor), lineWidth);

                        if (_dashPenPattern == ShapeStrokeDashPattern.DottedLine)
                        {
                            pen.DashCap = PenLineCap.Round;
                            DoubleCollection coll = _shapeStrokeStyle.GetStyleValue(_dashPenPattern);
                            pen.DashStyle = new System.Windows.Media.DashStyle(coll, 0);
                        }
                        else if (_dashPenPattern != ShapeStrokeDashPattern.SolidLine)
                        {
                            pen.DashCap = PenLineCap.Flat;
                            DoubleCollection coll = _shapeStrokeStyle.GetStyleValue(_dashPenPattern);
                            pen.DashStyle = new System.Windows.Media.DashStyle(coll, 0);
                        }

                        pen.EndLineCap = PenLineCap.Flat;
                        pen.StartLineCap = PenLineCap.Flat;

                        // The base corners sit half a stroke in from the left, right and bottom
                        // edges and the apex half a stroke below the top centre; closing the
                        // figure from the left corner adds the base edge.
                        Point leftPoint = new Point(0 + halfLineWidth, size.Height - halfLineWidth);
                        Point topPoint = new Point(shortWidth, 0 + halfLineWidth);
                        Point rightpoint = new Point(size.Width - halfLineWidth, size.Height - halfLineWidth);

                        StreamGeometry geometry = new StreamGeometry();
                        using (StreamGeometryContext ctx = geometry.Open())
                        {
                            ctx.BeginFigure(leftPoint, true, true);
                            PointCollection points = new PointCollection { topPoint, rightpoint };
                            ctx.PolyLineTo(points, true, true);
                        }
                        dc.DrawGeometry(new SolidColorBrush(this._fillColor), pen, geometry);

                        break;
                    }
            }
        }

        /// <summary>
        /// Reports a content size capped at 96 in each dimension, using 96 when a bound is NaN:
        /// bounds 200 x 50 give 96 x 50, and NaN x 30 gives 96 x 30.
        /// </summary>
        public override Size GetContentSize(LabelObject.RenderParams renderParams)
        {
            Size rtn = new Size(0.0, 0.0);

            // For elipse shape at least, at 96 x resolution, and 
            // width 96. the max height is 97.
            rtn.Width = double.IsNaN(renderParams.Bounds.Size.Width) ?
                96 :
                Math.Min(96, renderParams.Bounds.Size.Width);

            rtn.Height = double.IsNaN(renderParams.Bounds.Size.Height) ?
                96 :
                Math.Min(96, renderParams.Bounds.Size.Height);

            return rtn;
        }
        #endregion
    }
}
