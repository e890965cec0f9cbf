/*
 * Describes a die-cut label by its paper, either a catalog paper name or custom paper dimensions,
 * and by an ordered list of draw commands that outline its shape, and turns that outline into WPF
 * drawings. Labels are built from a paper name, from a custom paper description, or from XML, and
 * Save writes back the same elements the XML constructor reads. The draw-command list is the
 * shared state: loading fills it, the image helpers edit it in place, and the size, transform,
 * rendering and equality methods all walk it in order. Rendering scales and, for landscape,
 * rotates every geometry the same way before drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    // This class encapsulates a die-cut label that is based upon either a known
    // product in our catalog or a custom paper size.
    public class DieCutLabelInfo : LabelInfo, IEquatable<DieCutLabelInfo>
    {
        /// <summary>
        /// Dash and gap lengths picked by GetDashPattern; WPF measures them in multiples of the pen
        /// thickness. These arrays are shared static instances handed out by reference, so changing
        /// one changes every later dashed stroke.
        /// </summary>
        private static readonly double[] DashPattern = new double[] { 3, 3 };
        private static readonly double[] LongDashPattern = new double[] { 8, 6 };
        private static readonly double[] DotPattern = new double[] { 1, 3 };
        private static readonly double[] DashDotPattern = new double[] { 3, 3, 1, 3 };
        private static readonly double[] DashDotDotPattern = new double[] { 3, 3, 1, 3, 1, 3 };

        /// <summary>
        /// Null or empty means custom paper, see IsCustomPaper; the name constructor rejects both,
        /// the custom constructor leaves it null and the XML constructor defaults it to an empty
        /// string.
        /// </summary>
        private readonly string _paperName;
        private readonly ELabelPlatform _platform;

        private DieCutPaperInfo _paperInfo;
        /// <summary>
        /// Order matters: rendering draws commands in list order, so later entries paint over
        /// earlier ones, and Equals compares entries position by position.
        /// </summary>
        private List<IDrawCommand> _drawCommands;
        /// <summary>
        /// Only read when IsCustomPaper is true; Save and Equals dereference it without a null
        /// check in that case.
        /// </summary>
        private DieCutPaperInfo _customPaperInfo;

        public DieCutPaperInfo CustomPaperInfo
        {
            get { return _customPaperInfo; }
            set { _customPaperInfo = value; }
        }

        public DieCutPaperInfo PaperInfo
        {
            get { return _paperInfo; }
            set { _paperInfo = value; }
        }

        public string PaperName
        {
            get { return _paperName; }
        }

        public ELabelPlatform Platform
        {
            get { return _platform; }
        }

        public bool IsCustomPaper
        {
            get { return string.IsNullOrEmpty(_paperName); }
        }

        /// <summary>
        /// The getter exposes the live list, not a copy. The setter needs a
        /// List&lt;IDrawCommand&gt;; any other IEnumerable fails the cast with
        /// InvalidCastException. The list is stored as given, so later changes by the caller show
        /// up here.
        /// </summary>
        public IEnumerable<IDrawCommand> DrawCommands
        {
            get { return _drawCommands; }
            set { _drawCommands = (List<IDrawCommand>)value; }
        }

        /// <summary>
        /// Catalog-paper label; the draw commands are copied into a new list, and null becomes an
        /// empty list.
        /// </summary>
        public DieCutLabelInfo(string id, string paperName, IEnumerable<IDrawCommand> drawCommands)
            : base(id)
        {
            // An empty name would make the label look like custom paper with no custom paper info,
            // so it is rejected up front.
            if (string.IsNullOrEmpty(paperName))
                throw new ArgumentNullException("paperName");

            _paperName = paperName;
            _drawCommands = drawCommands == null ? new List<IDrawCommand>() : new List<IDrawCommand>(drawCommands);
            _platform = ELabelPlatform.Roll;
        }

        /// <summary>
        /// Custom-paper label: _paperName stays null, which is what makes IsCustomPaper true.
        /// customPaperInfo is not checked here; Save and Equals need it to be non-null.
        /// </summary>
        public DieCutLabelInfo(string id, DieCutPaperInfo customPaperInfo, IEnumerable<IDrawCommand> drawCommands)
            : base(id)
        {
            _customPaperInfo = customPaperInfo;
            _drawCommands = drawCommands == null ? new List<IDrawCommand>() : new List<IDrawCommand>(drawCommands);
            _platform = ELabelPlatform.Roll;
        }

        /// <summary>
        /// Rebuilds a label from the elements written by Save; Platform, PaperName, CustomPaper and
        /// DrawCommands are looked up by name, not by position.
        /// </summary>
        public DieCutLabelInfo(XmlRetriever xmlRetriever)
            : base(xmlRetriever)
        {
            // support for legacy labels that were created without the platform (i.e. implied Classic label)
            if (xmlRetriever.Root["Platform"] != null)
                _platform = xmlRetriever.AsEnum<ELabelPlatform>("Platform");
            else
                _platform = ELabelPlatform.Roll;

            // A missing PaperName yields an empty string, which selects the custom-paper branch
            // below, so XML without a paper name must carry a CustomPaper element.
            _paperName = xmlRetriever.AsString("PaperName", string.Empty);
            if (IsCustomPaper)
            {
                XmlRetriever customPaperRetriever = new XmlRetriever(xmlRetriever.Root["CustomPaper"], xmlRetriever);
                // Each value is converted with ToPixels at Consts.DipsPerInch, pairing with the
                // ToTwips calls in SaveCustomPaperInfo; change both sides together or a save/load
                // round trip will shift the paper dimensions.
                _customPaperInfo = new DieCutPaperInfo(string.Empty, customPaperRetriever.AsSize("Size").ToPixels(Consts.DipsPerInch, Consts.DipsPerInch), customPaperRetriever.AsSize("PrintableSize").ToPixels(Consts.DipsPerInch, Consts.DipsPerInch), customPaperRetriever.AsPoint("PrintableOrigin").ToPixels(Consts.DipsPerInch, Consts.DipsPerInch), customPaperRetriever.AsPoint("Offset").ToPixels(Consts.DipsPerInch, Consts.DipsPerInch), false);
            }

            _drawCommands = GetDrawCommands(new XmlRetriever(xmlRetriever.Root["DrawCommands"], xmlRetriever));
        }

        /// <summary>
        /// Writes the base data first, then Platform, then either PaperName or CustomPaper, never
        /// both, then DrawCommands.
        /// </summary>
        public override void Save(XmlComposer composer)
        {
            base.Save(composer);
            // Platform is always written, so a label saved here never takes the Roll default that
            // the XML constructor applies when the element is absent.
            composer.Add("Platform", Platform.ToString());
            if (IsCustomPaper == false)
                composer.Add("PaperName", _paperName);
            else
                SaveCustomPaperInfo(composer);

            SaveDrawCommands(composer, _drawCommands);
        }

        private void SaveCustomPaperInfo(XmlComposer composer)
        {
            // Each value is converted with ToTwips before writing, the reverse of the ToPixels
            // conversion in the XML constructor.
            var customPaperComposer = new XmlComposer(composer.Add("CustomPaper"), composer);
            customPaperComposer.Add("Size", _customPaperInfo.Size.ToTwips(Consts.DipsPerInch, Consts.DipsPerInch));
            customPaperComposer.Add("PrintableSize", _customPaperInfo.PrintableSize.ToTwips(Consts.DipsPerInch, Consts.DipsPerInch));
            customPaperComposer.Add("PrintableOrigin", _customPaperInfo.PrintableOrigin.ToTwips(Consts.DipsPerInch, Consts.DipsPerInch));
            customPaperComposer.Add("Offset", _customPaperInfo.Offset.ToTwips(Consts.DipsPerInch, Consts.DipsPerInch));
        }

        public override void Visit(ILabelInfoVisitor visitor)
        {
            visitor.VisitDieCutLabelInfo(this);
        }

        private static void SaveDrawCommands(XmlComposer composer, IEnumerable<IDrawCommand> commands)
        {
            var drawCommandsComposer = new XmlComposer(composer.Add("DrawCommands"), composer);
            // Each command writes its own element; only the five names accepted by GetDrawCommands
            // load back, so a command that saves under any other name makes reloading throw.
            foreach (IDrawCommand dc in commands)
                dc.Save(drawCommandsComposer);
        }

        // returns the draw commands from the label info XML
        private static List<IDrawCommand> GetDrawCommands(XmlRetriever retriever)
        {
            var commands = new List<IDrawCommand>();

            // Walks children in document order, so the list keeps the saved drawing order.
            foreach (System.Xml.XmlNode node in retriever.Root.ChildNodes)
            {
                var elem = node as System.Xml.XmlElement;

                // Comments, whitespace and other non-element nodes are skipped rather than treated
                // as unknown commands.
                if (elem == null)
                    continue;

                switch (elem.Name)
                {
                    case "RoundRectangle":
                        commands.Add(CreateRoundRectangleCommand(retriever, elem));
                        break;
                    case "Rectangle":
                        commands.Add(CreateRectangleCommand(retriever, elem));
                        break;
                    case "Path":
                        commands.Add(CreatePathCommand(new XmlRetriever(elem, retriever)));
                        break;
                    case "FoldLine":
                        commands.Add(CreateFoldLineCommand(retriever, elem));
                        break;
                    case "CutoutShape":
                        commands.Add(CreateCutoutShapeCommand(retriever, elem));
                        break;
                    default:
                        // Any unrecognized element aborts the whole load instead of being skipped.
                        throw new CalrorexRuntimeException(string.Format(Strings.UnknownDrawCommand, elem.Name), ExceptionId.UnknownDrawCommand);
                }
            }

            return commands;
        }

        private static IDrawCommand CreateCutoutShapeCommand(XmlRetriever retriever, System.Xml.XmlNode elem)
        {
            // Every attribute is required: a missing one gives a null attribute and a
            // NullReferenceException, and text that does not parse under the retriever's
            // NumberFormatProvider throws FormatException. The same holds for the other
            // attribute-based factories below.
            return new CutoutShapeDrawCommand(double.Parse(elem.Attributes["X"].Value, retriever.NumberFormatProvider),
                                              double.Parse(elem.Attributes["Y"].Value, retriever.NumberFormatProvider),
                                              double.Parse(elem.Attributes["Width"].Value, retriever.NumberFormatProvider),
                                              double.Parse(elem.Attributes["Height"].Value, retriever.NumberFormatProvider),
                                              double.Parse(elem.Attributes["Rx"].Value, retriever.NumberFormatProvider),
                                              double.Parse(elem.Attributes["Ry"].Value, retriever.NumberFormatProvider),
                                              Tools.StringToEnum<DashStyle>(elem.Attributes["Style"].Value));
        }

        private static IDrawCommand CreateFoldLineCommand(XmlRetriever retriever, System.Xml.XmlNode elem)
        {
            return new FoldLineDrawCommand(double.Parse(elem.Attributes["X1"].Value, retriever.NumberFormatProvider),
                                           double.Parse(elem.Attributes["Y1"].Value, retriever.NumberFormatProvider),
                                           double.Parse(elem.Attributes["X2"].Value, retriever.NumberFormatProvider),
                                           double.Parse(elem.Attributes["Y2"].Value, retriever.NumberFormatProvider),
                                           Tools.StringToEnum<DashStyle>(elem.Attributes["Style"].Value));
        }

        private static IDrawCommand CreateRoundRectangleCommand(XmlRetriever retriever, System.Xml.XmlNode elem)
        {
            return new RoundRectangleDrawCommand(double.Parse(elem.Attributes["X"].Value, retriever.NumberFormatProvider),
                                                 double.Parse(elem.Attributes["Y"].Value, retriever.NumberFormatProvider),
                                                 double.Parse(elem.Attributes["Width"].Value, retriever.NumberFormatProvider),
                                                 double.Parse(elem.Attributes["Height"].Value, retriever.NumberFormatProvider),
                                                 double.Parse(elem.Attributes["Rx"].Value, retriever.NumberFormatProvider),
                                                 double.Parse(elem.Attributes["Ry"].Value, retriever.NumberFormatProvider));
        }

        private static RectangleDrawCommand CreateRectangleCommand(XmlRetriever retriever, System.Xml.XmlNode elem)
        {
            return new RectangleDrawCommand(double.Parse(elem.Attributes["X"].Value, retriever.NumberFormatProvider),
                                            double.Parse(elem.Attributes["Y"].Value, retriever.NumberFormatProvider),
                                            double.Parse(elem.Attributes["Width"].Value, retriever.NumberFormatProvider),
                                            double.Parse(elem.Attributes["Height"].Value, retriever.NumberFormatProvider));
        }

        /// <summary>
        /// Builds one path from the child elements of a Path element, keeping their order; the fill
        /// rule defaults to EvenOdd when FillMode is absent.
        /// </summary>
        private static IDrawCommand CreatePathCommand(XmlRetriever retriever)
        {
            var elems = new List<PathDrawCommand.IPathElement>();
            FillRule fillMode = retriever.AsEnum("FillMode", FillRule.EvenOdd);
            foreach (System.Xml.XmlNode node in retriever.Root.ChildNodes)
            {
                var elem = node as System.Xml.XmlElement;
                if (elem == null)
                    continue;

                switch (elem.Name)
                {
                    case "RoundRectangle":
                        elems.Add(CreateRoundRectangleElement(retriever, elem));
                        break;
                    case "Rectangle":
                        elems.Add(CreateRectangleElement(retriever, elem));
                        break;
                    case "Line":
                        elems.Add(CreateLineElement(retriever, elem));
                        break;
                    case "LineTo":
                        elems.Add(CreateLineToElement(retriever, elem));
                        break;
                    case "Arc":
                        elems.Add(CreateArcElement(retriever, elem));
                        break;
                    // FillMode can appear as a child element, so it must be listed here or the
                    // default branch would throw on it.
                    case "FillMode":
                        // ignore since it has already been read above
                        break;
                    default:
                        throw new CalrorexRuntimeException(string.Format(Strings.UnknownPathDrawCommandElement, elem.Name), ExceptionId.UnknownPathDrawCommandElement);
                }
            }

            return new PathDrawCommand(elems, fillMode);
        }

        private static PathDrawCommand.LineToElement CreateLineToElement(XmlRetriever retriever, System.Xml.XmlElement elem)
        {
            // Unlike the other element factories, the point is read through the retriever's
            // AsPoint rather than from named attributes.
            return new PathDrawCommand.LineToElement(retriever.AsPoint(elem));
        }

        private static PathDrawCommand.RectangleElement CreateRectangleElement(XmlRetriever retriever, System.Xml.XmlNode elem)
        {
            return new PathDrawCommand.RectangleElement(double.Parse(elem.Attributes["X"].Value, retriever.NumberFormatProvider),
                                                        double.Parse(elem.Attributes["Y"].Value, retriever.NumberFormatProvider),
                                                        double.Parse(elem.Attributes["Width"].Value, retriever.NumberFormatProvider),
                                                        double.Parse(elem.Attributes["Height"].Value, retriever.NumberFormatProvider));
        }

        private static PathDrawCommand.IPathElement CreateRoundRectangleElement(XmlRetriever retriever, System.Xml.XmlNode elem)
        {
            return new PathDrawCommand.RoundRectangleElement(double.Parse(elem.Attributes["X"].Value, retriever.NumberFormatProvider),
                                                             double.Parse(elem.Attributes["Y"].Value, retriever.NumberFormatProvider),
                                                             double.Parse(elem.Attributes["Width"].Value, retriever.NumberFormatProvider),
                                                             double.Parse(elem.Attributes["Height"].Value, retriever.NumberFormatProvider),
                                                             double.Parse(elem.Attributes["Rx"].Value, retriever.NumberFormatProvider),
                                                             double.Parse(elem.Attributes["Ry"].Value, retriever.NumberFormatProvider));
        }

        private static PathDrawCommand.ArcElement CreateArcElement(XmlRetriever retriever, System.Xml.XmlNode elem)
        {
            return new PathDrawCommand.ArcElement(new Point(double.Parse(elem.Attributes["CenterX"].Value, retriever.NumberFormatProvider),
                                                            double.Parse(elem.Attributes["CenterY"].Value, retriever.NumberFormatProvider)),
                                                  double.Parse(elem.Attributes["Radius"].Value, retriever.NumberFormatProvider),
                                                  double.Parse(elem.Attributes["StartAngle"].Value, retriever.NumberFormatProvider),
                                                  double.Parse(elem.Attributes["EndAngle"].Value, retriever.NumberFormatProvider));
        }

        private static PathDrawCommand.LineElement CreateLineElement(XmlRetriever retriever, System.Xml.XmlNode elem)
        {
            return new PathDrawCommand.LineElement(new Point(double.Parse(elem.Attributes["X1"].Value, retriever.NumberFormatProvider),
                                                             double.Parse(elem.Attributes["Y1"].Value, retriever.NumberFormatProvider)),
                                                   new Point(double.Parse(elem.Attributes["X2"].Value, retriever.NumberFormatProvider),
                                                             double.Parse(elem.Attributes["Y2"].Value, retriever.NumberFormatProvider)));
        }

        // computes the size based upon the bounds of the union of the draw shapes
        public Size GetLabelShapeSize()
        {
            // new Rect() is the zero rectangle at the origin, not Rect.Empty, so the union always
            // contains (0,0) and Right/Bottom measure the extent from the origin, including any
            // offset of the shapes.
            Rect bounds = new Rect();
            foreach (IDrawCommand dc in _drawCommands)
                bounds.Union(dc.GetGeometry().Bounds);

            return new Size(bounds.Right, bounds.Bottom);
        }

        // returns a transformed drawing that connects die-cut label DrawCommands
        public Drawing GetLabelOutlineShape(PaperOrientation orientation, Color foregroundColor)
        {
            var drawingGroup = new DrawingGroup();

            foreach (IDrawCommand dc in _drawCommands)
            {
                // Only commands that support fill contribute to the outline; the others, such as
                // dashed lines, are left out.
                if (dc.IsFillSupported)
                {
                    Geometry geometry = dc.GetGeometry();
                    // Uses the same transform as GetLabelShape with no shadow offset, so the
                    // outline lines up with the filled shape.
                    geometry.Transform = GetLabelShapeTransform(orientation, 0);
                    Pen pen = null;
                    double thickness = 2;
                    // IsPrinting comes from the base class; the stroke is 1 for printing and 2
                    // otherwise.
                    if (IsPrinting)
                        thickness = 1;
                    pen = new Pen(new SolidColorBrush(foregroundColor), thickness);
                    // The transparent brush leaves the interior unpainted while the shape stays a
                    // filled geometry; only the pen is visible.
                    var geometryDrawing = new GeometryDrawing(new SolidColorBrush(Colors.Transparent),
                                                              pen, geometry);
                    drawingGroup.Children.Add(geometryDrawing);

                }
            }

            return drawingGroup;
        }

        // returns a transformed drawing that connects die-cut label DrawCommands
        public Drawing GetLabelShape(PaperOrientation orientation, Color labelColor, Color shadowColor, double shadowOffset)
        {
            var drawingGroup = new DrawingGroup();

            // The shadow pass is added first, so it sits beneath the main pass; its fills use
            // shadowColor, its dashed strokes are transparent, and it is skipped when the offset
            // is zero.
            if (shadowOffset != 0)
                RenderDrawCommands(drawingGroup, GetLabelShapeTransform(orientation, shadowOffset), shadowColor, Colors.Transparent);

            // The main pass fills shapes with labelColor and strokes the non-fill commands in
            // shadowColor.
            RenderDrawCommands(drawingGroup, GetLabelShapeTransform(orientation, 0), labelColor, shadowColor);

            return drawingGroup;
        }

        private void RenderDrawCommands(DrawingGroup drawingGroup, Transform transform, Color labelColor, Color shadowColor)
        {
            foreach (IDrawCommand dc in _drawCommands)
            {
                Geometry geometry = dc.GetGeometry();
                geometry.Transform = transform;
                // Images are placed at the bounds of their geometry and skip the fill and stroke
                // logic; they are also added during the shadow pass.
                if (dc is ImageDrawCommand)
                {
                    ImageDrawCommand idc = dc as ImageDrawCommand;
                    var imageDrawing = new ImageDrawing(idc.ImageSource, idc.GetGeometry().Bounds);
                    drawingGroup.Children.Add(imageDrawing);
                    continue;
                }

                if (dc.IsFillSupported)
                {
                    Pen pen = null;
                    // A null pen gives a fill with no outline; the brush comes from LabelColors
                    // rather than a plain SolidColorBrush of labelColor.
                    var geometryDrawing = new GeometryDrawing(LabelColors.getBackgroundBrush(labelColor), pen, geometry);
                    drawingGroup.Children.Add(geometryDrawing);
                }
                else
                {
                    // Non-fill commands are stroked only, using the default pen thickness and the
                    // dash pattern chosen by the command's DashStyle.
                    Pen pen = new Pen();
                    pen.Brush = new SolidColorBrush(shadowColor);
                    pen.DashStyle = new System.Windows.Media.DashStyle(GetDashPattern(dc.DashStyle), 0);
                    var geometryDrawing = new GeometryDrawing(null, pen, geometry);
                    drawingGroup.Children.Add(geometryDrawing);
                }
            }
        }

        /// <summary>
        /// TransformGroup applies its children in the order added: rotate, shift back into view,
        /// scale, then shadow offset.
        /// </summary>
        private Transform GetLabelShapeTransform(PaperOrientation orientation, double shadowOffset)
        {
            var transformGroup = new TransformGroup();
            if (orientation == PaperOrientation.Landscape)
            {
                // Rotating by -90 degrees about the origin maps (x, y) to (y, -x), so the shape
                // would land above the x axis; the next translation by the unscaled width moves it
                // back down. Example with width W: corner (W, 0) maps to (0, -W) and then to (0,
                // 0).
                transformGroup.Children.Add(new RotateTransform(-90));
                // GetLabelShapeSize walks every draw command again on each call.
                transformGroup.Children.Add(new TranslateTransform(0, GetLabelShapeSize().Width));
            }
            // Coordinates are divided by 15 after rotation, e.g. a width of 300 becomes 20.
            transformGroup.Children.Add(new ScaleTransform(1 / 15.0, 1 / 15.0));
            // Added after the scale, so shadowOffset is in output units rather than in the draw
            // commands' units.
            transformGroup.Children.Add(new TranslateTransform(shadowOffset, shadowOffset));
            return transformGroup;
        }

        internal static double[] GetDashPattern(DashStyle dashStyle)
        {
            switch (dashStyle)
            {
                case DashStyle.Dash:
                    return DashPattern;
                case DashStyle.DashDot:
                    return DashDotPattern;
                case DashStyle.DashDotDot:
                    return DashDotDotPattern;
                case DashStyle.Dot:
                    return DotPattern;
                case DashStyle.LongDash:
                    return LongDashPattern;
                // Any other value, including unrecognized ones, yields null.
                default:
                    return null;
            }
        }

        public bool Equals(DieCutLabelInfo other)
        {
            // The label kinds are told apart by the paper fields. A catalog label compared with a
            // custom one differs by name. A custom label compared with a catalog one fails because
            // the catalog label has no custom paper info.
            if (EqualsBase(other) == false)
                return false;

            if (!IsCustomPaper && _paperName != other._paperName)
                return false;

            if (IsCustomPaper && (other._customPaperInfo == null ||
                _customPaperInfo.Size != other._customPaperInfo.Size ||
                _customPaperInfo.PrintableSize != other._customPaperInfo.PrintableSize ||
                _customPaperInfo.PrintableOrigin != other._customPaperInfo.PrintableOrigin ||
                _customPaperInfo.Offset != other._customPaperInfo.Offset))
                return false;

            // The commands must match count-wise and position by position, so the same commands in
            // a different order are unequal.
            if (_drawCommands.Count != other._drawCommands.Count)
                return false;

            for (int i = 0; i < _drawCommands.Count; i++)
                if (Utils.ObjEquals(_drawCommands[i], other._drawCommands[i]) == false)
                    return false;

            return true;
        }

        /// <summary>
        /// Keeps at most one image command, assuming there was at most one before. The first
        /// existing image is removed and the new one appended at the end, so it draws after, and
        /// therefore over, every other command.
        /// </summary>
        public void AddImageDrawCommand(ImageDrawCommand idc)
        {
            var p = _drawCommands.Find(dc => dc is ImageDrawCommand);

            if (p != null)
            {
                _drawCommands.Remove(p);
            }

            _drawCommands.Add(idc);
        }

        public void RemoveAllImageDrawCommands()
        {
            // The matches are collected first because removing from _drawCommands inside its own
            // foreach would make the enumerator throw InvalidOperationException.
            List<IDrawCommand> removeList = new List<IDrawCommand>();

            foreach (var p in _drawCommands)
            {
                if (p is ImageDrawCommand)
                    removeList.Add(p);
            }

            foreach (var p in removeList)
            {
                _drawCommands.Remove(p);
            }
        }

        /// <summary>
        /// Removes only the first image command. When there is none, Find returns null and
        /// List.Remove(null) just returns false, leaving the list unchanged.
        /// </summary>
        public void RemoveImageDrawCommands()
        {
            var p = _drawCommands.Find(dc => dc is ImageDrawCommand);
            _drawCommands.Remove(p);
        }
    }
}
