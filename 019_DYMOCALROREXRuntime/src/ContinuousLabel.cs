using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DYMO.Common;
using System.Xml;


namespace DYMO.CALROREX.Runtime
{
    #region ContinuousLabel

    /// <summary>
    /// This class represents a continuous length label.
    /// </summary>
    [SerializationName("ContinuousLabel")]
    public class ContinuousLabel : Label, IEquatable<ContinuousLabel>
    {
        #region private ContinuousLabelInfo
        private ContinuousLabelInfo _labelInfo;
        #endregion

        #region private eContinuousLabelLengthMode
        private LabelLengthMode _lengthMode;
        #endregion

        #region private labeLength
        private double _labelLength;
        #endregion

        #region private LayoutCell
        private CellLayoutManager _layoutManager;
        #endregion

        #region public ContinuousLabelInfo LabelInfo
        /// <summary>
        /// LabelInfo
        /// </summary>
        public ContinuousLabelInfo LabelInfo
        {
            get { return _labelInfo; }
            set 
            {
                Validate(value);
                _labelInfo = value;
                OnDimensionChanged(DimensionChangeType.Length);
            }
        }
        #endregion

        #region public ContinuousLabelMode ContinuousLabelMode
        /// <summary>
        /// ContinuousLabelMode
        /// </summary>
        public LabelLengthMode ContinuousLabelMode
        {
            get { return _lengthMode; }
            set
            {
                _lengthMode = value;
                OnLabelChanged(ELabelChangeType.LabelLength, "");
            }
        }
        #endregion

        #region public double ContinuousLabelLength
        /// <summary>
        /// ContinuousLabelLength
        /// </summary>
        public double ContinuousLabelLength
        {
            get { return _labelLength; }
            set 
            {
                _labelLength = value;
                OnDimensionChanged(DimensionChangeType.Length);
            }
        }

        #endregion

        #region public CellLayoutManager.Cell RootCell
        /// <summary>
        /// Root cell of the layout
        /// </summary>
        public CellLayoutManager.Cell RootCell
        {
            get { return _layoutManager.RootCell; }
        }
        #endregion

        #region Public ContinuousLabel Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public ContinuousLabel()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="paperOrientation">Paper orientation</param>
        /// <param name="labelInfo">Continuous label info</param>
        /// <param name="lengthMode">Length mode</param>
        /// <param name="labelLength">> Label length. Used when lengthMode == LabelLengthMode.Fixed.</param>
        public ContinuousLabel
        (
            PaperOrientation paperOrientation,
            ContinuousLabelInfo labelInfo,
            LabelLengthMode lengthMode,
            double labelLength
        )
        : base(paperOrientation, false)
        {
            Validate(labelInfo);

            _labelInfo = labelInfo;
            _lengthMode = lengthMode;
            _labelLength = labelLength;

            // Landscape lays cells out horizontally and portrait vertically. In Manual mode the
            // given length becomes the specified layout length.
            _layoutManager = new CellLayoutManager(
                paperOrientation == PaperOrientation.Landscape ? CellLayoutManager.Orientation.Horizontal : CellLayoutManager.Orientation.Vertical,
                lengthMode == LabelLengthMode.Auto ? CellLayoutManager.LengthMode.Auto : CellLayoutManager.LengthMode.Fixed,
                labelLength, (IEnumerable<CellLayoutManager.Cell>)null);

            AddHandlers();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="retriever">XML document</param>
        public ContinuousLabel(XmlRetriever retriever)
            : base(retriever)
        {

            ContinuousLabelInfo info = new ContinuousLabelInfo(retriever);
            Validate(info);
            _labelInfo = info;
            _lengthMode = retriever.AsEnum<LabelLengthMode>(Tags.LengthMode);

            // Lengths are stored in twips and held in 96 dpi pixels; Save converts them back the
            // same way.
            _labelLength = retriever.AsDouble(Tags.LabelLength).ToPixels(96d);

            _layoutManager = new CellLayoutManager(retriever);

            //make sure we have proper orientation things as 
            if (_layoutManager.RootCell.LabelObject != null)
            {
                _layoutManager.RootCell.SubcellsOrientation = PaperOrientation == PaperOrientation.Landscape
                    ? CellLayoutManager.Orientation.Horizontal
                    : CellLayoutManager.Orientation.Vertical;
            }

            AddHandlers();
        }
        #endregion

        #region Private services
        /// <summary>
        /// Add change handlers
        /// </summary>
        private void AddHandlers()
        {
            _layoutManager.RootCell.CellChanged += RootCell_CellChanged;
        }

        /// <summary>
        /// Root cell change listener
        /// </summary>
        /// <param name="sender">sender</param> 
        /// <param name="args">event arguments</param>
        private void RootCell_CellChanged(object sender, CellLayoutManager.CellChangedEventArgs args)
        {
            if (args.CellChangeType == CellLayoutManager.CellChangeType.Property)
            {
                OnLabelChanged(ELabelChangeType.LabelObjectChanged, "");
            }
            else
            {
                OnLabelChanged(ELabelChangeType.LabelObjectChanged, "");
                OnLabelLayoutChanged();
            }
        }

        /// <summary>
        /// Validate string-based parameters
        /// </summary>
        /// <param name="labelInfo">label data</param>
        private static void Validate(ContinuousLabelInfo labelInfo)
        {
            if (labelInfo == null)
            {
                throw new ArgumentNullException("labelInfo");
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Info
        /// </summary>
        public override LabelInfo Info
        {
            get { return _labelInfo; }
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public override Label Clone()
        {
            // Layout is cloned separately because the constructor builds a fresh empty layout
            // manager. The handler added by that constructor stays on the replaced root cell, so
            // handlers are added again for the clone's new root cell.
            ContinuousLabel clone = new ContinuousLabel(PaperOrientation, _labelInfo, _lengthMode, _labelLength);
            // MinLengthOverride is not a constructor argument, so it is copied by hand.
            clone.MinLengthOverride = this.MinLengthOverride;
            clone._layoutManager = this._layoutManager.Clone() as CellLayoutManager;
            clone.AddHandlers();
            return clone;
        }
        #endregion

        #region LabelObject collection
        /// <summary>
        /// all label objects
        /// </summary>
        public override IEnumerable<LabelObject> LabelObjects
        {
            get { return _layoutManager.LabelObjects; }
        }
        #endregion

        #region Render to Bitmap and Print
        /// <summary>
        /// Override to do nothing for consistency with die cut dims
        /// </summary>
        /// <param name="isOutlined"></param>
        public override void SetObjectOutlines(bool isOutlined)
        {
        }

        /// <summary>
        /// Draw specified objects
        /// </summary>
        /// <param name="renderParams">Render params</param>
        /// <param name="labelColor">Foreground color</param>
        /// <param name="shadowColor">Shadow color</param>
        /// <param name="shadowOffset">Offet of the shadow from the shape</param>
        /// <param name="length">Label length</param>
        public void Draw
        (
            RenderParams renderParams,
            Color labelColor,
            Color shadowColor,
            double shadowOffset,
            double length
        )
        {
            DrawLabelShape(renderParams, labelColor, shadowColor, shadowOffset, length);
            DrawObjects(renderParams);
        }

        /// <summary>
        /// Draws the label shape
        /// </summary>
        /// <param name="renderParams">The render params</param>
        /// <param name="labelColor">Shape color</param>
        /// <param name="shadowColor">Shadow color</param>
        /// <param name="shadowOffset">Offset of the shadow from the shape</param>
        /// <param name="length">Label length</param>
        private void DrawLabelShape
        (
            RenderParams renderParams,
            Color labelColor,
            Color shadowColor,
            double shadowOffset,
            double length
        )
        {
            double height = length;
            double width = renderParams.ContinuousLabelMetrics.Width;

            if (PaperOrientation == PaperOrientation.Portrait)
            {
                // The rect is built as length along X, and portrait runs the length along Y, so
                // the two values are exchanged.
                Tools.Swap(ref height, ref width);
            }

            // The shadow is drawn first at the offset, then the same rect is moved back to the
            // origin for the tape, so the tape covers all but the offset strip of shadow.
            Rect tapeRect = new Rect(shadowOffset, shadowOffset, height, width);
            renderParams.RenderGraphics.DrawRectangle(new SolidColorBrush(shadowColor), null, tapeRect);
            tapeRect.Offset(-shadowOffset, -shadowOffset);
            renderParams.RenderGraphics.DrawRectangle(
                LabelColors.getBackgroundBrush(labelColor),
                null,
                tapeRect
                );
        }

        /// <summary>
        /// Draws a label shape
        /// </summary>
        /// <param name="renderParams">Render parameters</param>
        /// <param name="labelColor">Shape color</param>
        /// <param name="shadowColor">Shadow color</param>
        /// <param name="shadowOffset">Offset of the shadow from the shape</param>
        protected override void DrawLabelShape(LabelRenderParams renderParams, Color labelColor, Color shadowColor, double shadowOffset)
        {
            RenderParams renderParamsRefined = renderParams as RenderParams;
            if (renderParamsRefined == null)
            {
                throw new ArgumentException(Strings.ContinuousLabel_InvalidRenderParams, "renderParams");
            }

            DrawLabelShape(renderParamsRefined, labelColor, shadowColor, shadowOffset, GetContinuousLabelLength(renderParamsRefined));
        }

        /// <summary>
        /// Draws label outline.
        /// </summary>
        /// <param name="renderParams">Render parameters</param>
        /// <param name="foregroundColor">Forefround color</param>
        protected override void DrawLabelOutline(LabelRenderParams renderParams, Color foregroundColor)
        {
            //Currently, there is no us in drawing a label outline for continuous label because
            //it will be the same as label shape
        }

        #endregion

        #region Public and Internal services
        /// <summary>
        /// Continuous label length override
        /// </summary>
        public double MinLengthOverride { get; set;}

        /// <summary>
        /// Gets label continuous length including all overheads
        /// </summary>
        public double GetBaseContinuousLabelLength(RenderParams renderParams)
        {
            // Same as GetContinuousLabelLength but without leader and trailer, so the result is
            // the length of the printable bitmap rather than the tape. For example, printable 200
            // with min 250 gives 250, and max 180 would then give 180.
            double length = GetPrintableLabelLength(renderParams);

            if (renderParams.MinLength != 0.0)
            {
                length = Math.Max(length, renderParams.MinLength);
            }

            if (renderParams.MaxLength != 0.0)
            {
                length = Math.Min(length, renderParams.MaxLength);
            }

            return length;
        }

        /// <summary>
        /// Gets label continuous length including all overheads
        /// </summary>
        /// <param name="renderParams">Render params</param>
        /// <returns>Length</returns>
        public double GetContinuousLabelLength(RenderParams renderParams)
        {
            // Leader and trailer are added only in Auto mode; a manual length already counts them,
            // which is why GetAvailableSize subtracts them in Manual mode. Min and max clamp after
            // the addition, so max wins when the two conflict, since it is applied last.
            double length = GetPrintableLabelLength(renderParams);

            if (_lengthMode == LabelLengthMode.Auto)
            {
                length += renderParams.ContinuousLabelMetrics.Leader + renderParams.ContinuousLabelMetrics.Trailer;
            }

            if (renderParams.MinLength != 0.0)
            {
                length = Math.Max(length, renderParams.MinLength);
            }

            if (renderParams.MaxLength != 0.0)
            {
                length = Math.Min(length, renderParams.MaxLength);
            }

            return length;
        }

        /// <summary>
        /// Gets actual label length depending on label mode.
        /// </summary>
        /// <param name="renderParams">Render parameters</param>
        /// <returns>Length</returns>
        private double GetPrintableLabelLength(RenderParams renderParams)
        {
            double length = 0;
            switch (_lengthMode)
            {
                case LabelLengthMode.Fixed:
                    length = _labelLength;
                    break;

                case LabelLengthMode.Auto:
                    // Object data from the text record and linked objects must be set before
                    // layout, since object sizes and so the auto length depend on their content.
                    List<LabelObject> labelList = new List<LabelObject>(_layoutManager.LabelObjects);
                    SetupObjectsData(labelList, renderParams.TextRecord);
                    SetLinkedObjectData(labelList);
                    double retLength = 0;
                    Rect rect = GetLayoutBounds(renderParams);
                    switch (PaperOrientation)
                    {
                        case PaperOrientation.Portrait:
                            // Starting from 0 keeps the length from going negative when the layout
                            // bounds end above or left of the origin.
                            retLength = Math.Max(retLength, rect.Bottom);
                            break;
                        case PaperOrientation.Landscape:
                            retLength = Math.Max(retLength, rect.Right);
                            break;
                    }
                    length = retLength;

                    break;
            }

            return length;
        }

        /// <summary>
        /// Gets LabelRenderParams for creating bitmaps for this label.
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="resolution"></param>
        /// <param name="driverName"></param>
        /// <returns></returns>
        protected override LabelRenderParams GetLabelRenderParamsForBmp(DrawingContext dc, Resolution resolution, string driverName)
        {
            ContinuousPaperInfo paperInfo = null;
            // Custom paper needs no driver; any other paper is looked up by driver name, so a null
            // driver throws.
            if (this.LabelInfo.IsCustomPaper)
            {
                paperInfo = this.LabelInfo.CustomPaperInfo;
            }
            else if (driverName != null)
            {
                paperInfo = VirtualPapers.Instance.ContinuousPapers[driverName, this.LabelInfo.PaperName];
            }
            else
            {
                throw new ArgumentException("DriverName needs to be valid for labels that do not contain CustomPaperInfo");
            }
            
            ContinuousLabelMetrics metrics = new ContinuousLabelMetrics(paperInfo.Leader, paperInfo.Trailer, 
                                                                        paperInfo.Width, paperInfo.PrintableWidth);
            // The bitmap is rendered without a text record, left to right, with no minimum and a
            // maximum length of 12288.
            return new RenderParams(dc, false, metrics, null, resolution, FlowDirection.LeftToRight, 0.0, 12288.0);
        }

        protected override Size GetLabelSizeForBmp(LabelRenderParams labelRenderParams, string driverName)
        {
            Size size = new Size();
            double length = GetBaseContinuousLabelLength(labelRenderParams as RenderParams);
            // The size is width by length in portrait; landscape exchanges them so the length runs
            // along X.
            size = new Size((labelRenderParams as RenderParams).ContinuousLabelMetrics.PrintableWidth, length);
            // Only the base length is used here, without leader and trailer, because the bitmap
            // covers the printable area only.
            if (PaperOrientation == PaperOrientation.Landscape)
            {
                size = new Size(size.Height, size.Width);
            }
            return size;
        }

        /// <summary>
        /// Preforms the label rendering
        /// </summary>
        /// <param name="renderParams">The render parameters to apply</param>
        protected override void RenderLabel(LabelRenderParams renderParams)
        {
            RenderParams renderParamsRefined = renderParams as RenderParams;
            if (renderParamsRefined == null)
            {
                throw new ArgumentException(Strings.ContinuousLabel_InvalidRenderParams, "renderParams");
            }

            RenderCell(DoLayout(renderParamsRefined), renderParamsRefined);
        }

        /// <summary>
        /// render a cell layout
        /// </summary>
        /// <param name="cell">cell to render</param>
        /// <param name="renderParams">render params</param>
        private static void RenderCell(CellLayoutManager.Cell cell, RenderParams renderParams)
        {
            // render label objects
            RenderCellObject(cell, renderParams);
            // render subcells
            RenderCellSubcells(cell, renderParams);
            // render borders
            RenderCellBorders(cell, renderParams);
        }

        /// <summary>
        /// render a cell subcells
        /// </summary>
        /// <param name="cell">cell to retrieve subcells from</param>
        /// <param name="renderParams">render params</param>
        private static void RenderCellSubcells(CellLayoutManager.Cell cell, RenderParams renderParams)
        {
            foreach (CellLayoutManager.Cell subcell in cell.Subcells)
            {
                RenderCell(subcell, renderParams);
            }
        }


        /// <summary>
        /// render cell object
        /// </summary>
        /// <param name="cell">cell to render object in</param>
        /// <param name="renderParams">render params</param>
        private static void RenderCellObject(CellLayoutManager.Cell cell, LabelRenderParams renderParams)
        {
            if (cell.LabelObject == null)
            {
                return;
            }
            cell.LabelObject.Render(GetLabelObjectRenderParams(renderParams, cell.ObjectBounds));
        }

        /// <summary>
        /// render cell borders
        /// </summary>
        /// <param name="cell">cell to render in</param>
        /// <param name="renderParams">render params</param>
        private static void RenderCellBorders(CellLayoutManager.Cell cell, RenderParams renderParams)
        {
            double borderWidth = cell.BorderWidth;
            Rect bounds = cell.CellBounds;
            // don't cross over the cell bounds
             // make sure border rectangle and stroke dash fit in cell
            borderWidth = Math.Min(borderWidth, bounds.Width/2);
            borderWidth = Math.Min(borderWidth, bounds.Height/2);

            if (borderWidth == 0)
            {
                return;
            }

            Pen stroke = new Pen(new SolidColorBrush(cell.BorderColor), borderWidth);
            stroke.DashStyle = new System.Windows.Media.DashStyle(DieCutLabelInfo.GetDashPattern(cell.BorderStyle), 0);
            renderParams.RenderGraphics.DrawRectangle
            (
                null,
                stroke,
                new Rect
                (
                    bounds.Left + stroke.Thickness/2d,
                    bounds.Top + stroke.Thickness/2d,
                    bounds.Width - stroke.Thickness, 
                    bounds.Height - stroke.Thickness
                )
            );
        }

        /// <summary>
        /// Creates the print loop for this label
        /// </summary>
        /// <param name="printer">Printer to print on</param>
        /// <param name="printParams">Print parameters</param>
        /// <returns>Print loop</returns>
        protected override LabelPrintLoop CreatePrintLoop(Printer printer, LabelPrintParams printParams)
        {
            return new ContinuousLabelPrintLoop(this, printer, printParams);
        }

        /// <summary>
        /// Saves the label into the composer
        /// </summary>
        /// <param name="xmlComposer">XML composer</param>
        protected override void Save(XmlComposer xmlComposer)
        {
            base.Save(xmlComposer);
            _labelInfo.Save(xmlComposer);
            xmlComposer.Add(Tags.LengthMode, _lengthMode.ToString());
            xmlComposer.Add(Tags.LabelLength, _labelLength.ToTwips(96d));
            _layoutManager.Serialize(xmlComposer);
        }
        #endregion

        #region ContinuousLabelMetrics public class
        /// <summary>
        /// Neccessary metrics for rendering a continuous label.
        /// </summary>
        public class ContinuousLabelMetrics
        {
            #region private leader, trailer, width
            private readonly double _leader;
            private readonly double _trailer;
            private readonly double _width;
            private readonly double _printableWidth;
            private readonly bool _enforceMinLength;
            #endregion

            #region Public double Leader
            public double Leader
            {
                get { return _leader; }
            }
            #endregion

            #region Public double Trailer
            public double Trailer
            {
                get { return _trailer; }
            }
            #endregion

            #region Public double Width
            public double Width
            {
                get { return _width; }
            }
            #endregion

            #region Public double PrintableWidth
            public double PrintableWidth
            {
                get { return _printableWidth; }
            }
            #endregion

            #region public bool EnforceMinLength
            public bool EnforceMinLength
            {
                get { return _enforceMinLength; }
            }
            #endregion

            #region Public Constructors
            public ContinuousLabelMetrics(double leader, double trailer, double width, double printableWidth)
            {
                _leader = leader;
                _trailer = trailer;
                _width = width;
                _printableWidth = printableWidth;
                _enforceMinLength = false;
            }

            /// <summary>
            /// The paper is adjusted for tape alignment before its values are copied.
            /// </summary>
            public ContinuousLabelMetrics(TapePrinter printer, string paperName, TapeAlignment alignment)
            {
                ContinuousPaperInfo paperInfo = printer.ContinuousPapers[paperName];
                if (paperInfo == null)
                {
                    throw new CalrorexRuntimeException(string.Format(Strings.UnsupportedTapeWidth, paperName, printer.Name), ExceptionId.UnsupportedTapeWidth);
                }

                paperInfo = printer.AdjustPaperForAlignment(paperInfo, alignment);
                _leader = paperInfo.Leader;
                _trailer = paperInfo.Trailer;
                _width = paperInfo.Width;
                _printableWidth = paperInfo.PrintableWidth;
                _enforceMinLength = false;
            }

            public ContinuousLabelMetrics(LabelWriterPrinter printer, ContinuousLabelInfo labelInfo)
            {
                string paperName = labelInfo.PaperName;
                ContinuousPaperInfo paperInfo = labelInfo.IsCustomPaper ? labelInfo.CustomPaperInfo : printer.ContinuousPapers[paperName];
                if (paperInfo == null)
                {
                    throw new CalrorexRuntimeException(string.Format(Strings.UnsupportedPaper, labelInfo.PaperName, printer.Name), ExceptionId.UnsupportedTapeWidth);
                }

                _leader = paperInfo.Leader;
                _trailer = paperInfo.Trailer;
                _width = paperInfo.Width;
                _printableWidth = paperInfo.PrintableWidth;
                _enforceMinLength = false;
            }

            public ContinuousLabelMetrics(DZPrinter printer, string paperName, TapeAlignment alignment)
            {
                // A consumable whose paper info is not continuous is also rejected as an
                // unsupported width.
                ContinuousPaperInfo paperInfo = (printer.DZConsumables[paperName].InternalPaperInfo as ContinuousPaperInfo);
                if (paperInfo == null)
                {
                    throw new CalrorexRuntimeException(string.Format(Strings.UnsupportedTapeWidth, paperName, printer.Name), ExceptionId.UnsupportedTapeWidth);
                }

                paperInfo = printer.AdjustPaperForAlignment(paperInfo, alignment);
                _leader = paperInfo.Leader;
                _trailer = paperInfo.Trailer;
                _width = paperInfo.Width;
                _printableWidth = paperInfo.PrintableWidth;
                // Only this constructor turns on EnforceMinLength.
                _enforceMinLength = true;
            }
            #endregion
        }
        #endregion
        #region GetLayoutBounds
        /// <summary>
        /// Gets the preferred size of the layout
        /// </summary>
        /// <param name="renderParams">The render parameters to apply</param>
        /// <returns>Extents the label has maximal w/h</returns>
	    public Rect GetLayoutBounds(RenderParams renderParams)
        {
            return DoLayout(renderParams).CellBounds;
        }
        #endregion

        #region RenderParam class

        /// <summary>
        /// Parameters neccessary for rendering
        /// </summary>
        public class RenderParams : LabelRenderParams
        {
            #region private variables
            private readonly ContinuousLabelMetrics _continuousLabelMetrics;
            private readonly double _minLength;
            private readonly double _maxLength;
            private bool _overhangFix;
            #endregion

            #region Public ContinuousLabelMetrics ContinuousLabelMetrics
            public ContinuousLabelMetrics ContinuousLabelMetrics
            {
                get { return _continuousLabelMetrics; }
            }
            #endregion

            #region public double MinLength
            public double MinLength
            {
                get { return _minLength; }
            }
            #endregion

            #region public double MaxLength
            public double MaxLength
            {
                get { return _maxLength; }
            }
            #endregion
            public bool OverhangAfterFix
            {
                get { return _overhangFix; }
                set { _overhangFix = value; }
            }
            #region Constructors
            public RenderParams
                (
                    DrawingContext renderGraphics,
                    bool isPrinting,
                    ContinuousLabelMetrics continuousLabelMetrics,
                    ITextRecord textRecord,
                    Resolution printerResolution,
                    FlowDirection flowDirection,
                    double minLength,
                    double maxLength
                )
                : base(renderGraphics, isPrinting, textRecord, printerResolution, flowDirection)
            {
                _continuousLabelMetrics = continuousLabelMetrics;
                _minLength = minLength;
                _maxLength = maxLength;
            }
            #endregion
        }
        #endregion

        #region ContinuousLabel static members
        /// <summary>
        /// private tags
        /// </summary>
        private static class Tags
        {
            internal const string LengthMode = "LengthMode";
            internal const string LabelLength = "LabelLength";
        }

        #endregion

        #region ILabelVisitor Members

        /// <summary>
        /// Visits a label
        /// </summary>
        /// <param name="visitor">The visitor to accept</param>
        public override void Visit(ILabelVisitor visitor)
        {
            visitor.VisitContinuousLabel(this);
        }

        #endregion

        #region GetDrawObjectsOffset

        /// <summary>
        /// Gets an offset that should be added to the all objects in a call to DrawObjects.
        /// </summary>
        /// <param name="renderParams">label render params</param>
        public override Vector GetDrawObjectsOffset(LabelRenderParams renderParams)
        {
            RenderParams renderParamsRefined = renderParams as RenderParams;
            if (renderParamsRefined == null)
            {
                throw new ArgumentException(Strings.ContinuousLabel_InvalidRenderParams, "renderParams");
            }

            Vector offset = new Vector(0, 0);

            // if the paper is narrower than the tape, offset the label so it prints along the centerline:
            if (PaperOrientation == PaperOrientation.Portrait)
            {
                // The printable strip is centred across the tape. For example, tape 24 with
                // printable width 18 gives an offset of 3; the leader shifts objects along the
                // length.
                offset = new Vector((renderParamsRefined.ContinuousLabelMetrics.Width - renderParamsRefined.ContinuousLabelMetrics.PrintableWidth) / 2, 
                    renderParamsRefined.ContinuousLabelMetrics.Leader);
            }
            else if (PaperOrientation == PaperOrientation.Landscape)
            {
                offset = new Vector(renderParamsRefined.ContinuousLabelMetrics.Leader, 
                    (renderParamsRefined.ContinuousLabelMetrics.Width - renderParamsRefined.ContinuousLabelMetrics.PrintableWidth) / 2);
            }

            return offset;
        }

        #endregion

        #region public IEnumerable<LayoutInfo> Layout()
       
	    /// <summary>
	    /// forwards layout call
	    /// </summary>
	    /// <param name="renderParam">forwards layout call</param>
	    /// <returns>forwards layout call</returns>
	    public IEnumerable<LayoutInfo> Layout(RenderParams renderParam)
	    {
		    return _layoutManager.Layout(this, renderParam);
	    }

	    #endregion
	
        #region public CellLayoutManager.Cell DoLayout()
        /// <summary>
        /// Computes the layout of the label
        /// </summary>
        /// <param name="renderParams">The render parameters to apply</param>
        /// <returns></returns>
        public CellLayoutManager.Cell DoLayout(RenderParams renderParams)
        {
            // Note. The logic is temporary implemented in this way. We first try to layout objects in the label
            // in unlimited amount of space based on a CellLayout and based on this we can find the minimum required size.
            // After that, we try to do layout with knowing maximum available space.
            // If it fits, we should be OK. Otherwise, the layout is done within the available space.
            RenderParams renderParam = new RenderParams
                (
                    renderParams.RenderGraphics,
                    renderParams.IsPrinting,
                    renderParams.ContinuousLabelMetrics,
                    renderParams.TextRecord,
                    renderParams.PrinterResolution,
                    renderParams.FlowDirection,
                    renderParams.MinLength,
                    0
                );

            // Two sizes are taken from the same metrics: the copy with MaxLength 0 yields a NaN
            // length in Auto mode, so the first layout sees no length limit, while the second
            // keeps the caller's MaxLength. In Manual mode both sizes are the same, since
            // MaxLength is not read there.
            Size unboundedSize = GetAvailableSize(renderParam);
            Size availableSize = GetAvailableSize(renderParams);
            CellLayoutManager.Cell unboundedLayout = _layoutManager.DoLayout(renderParam, unboundedSize);

            // The unbounded layout is returned only when it fits in both directions of the bounded
            // size. A NaN side makes that test false, so with no MaxLength in Auto mode the second
            // layout, also unbounded, is always run.
            if (availableSize.Width >= unboundedLayout.CellBounds.Width &&
                availableSize.Height >= unboundedLayout.CellBounds.Height)
                return unboundedLayout;

            return _layoutManager.DoLayout(renderParams, availableSize);
        }
        #endregion
        #region GetAvailableSize support
        /// <summary>
        /// Computes available size based on printable size and computed length
        /// </summary>
        /// <param name="renderParams">The render parameters to apply</param>
        /// <returns>Size</returns>
        internal Size GetAvailableSize(RenderParams renderParams)
        {
            double width = renderParams.ContinuousLabelMetrics.PrintableWidth;
            double length;
            if (ContinuousLabelMode == LabelLengthMode.Fixed)
            {
                // Leader and trailer come out of the manual length and the result is clamped at
                // zero. For example, length 300 with leader 20 and trailer 30 leaves 250 for
                // content, and length 40 leaves 0 rather than a negative size.
                length = Math.Max(0, ContinuousLabelLength - renderParams.ContinuousLabelMetrics.Leader - renderParams.ContinuousLabelMetrics.Trailer);
            }
            else
            {
                // With no MaxLength the length side is NaN, which the layout manager receives as
                // an open length; otherwise the cap loses leader and trailer the same way as the
                // manual length.
                length = renderParams.MaxLength == 0
                             ? double.NaN
                             : Math.Max(0, renderParams.MaxLength - renderParams.ContinuousLabelMetrics.Leader - renderParams.ContinuousLabelMetrics.Trailer);
            }

            // Swap values for landscape orientation
            if (PaperOrientation == PaperOrientation.Landscape)
            {
                // The size is built as width across the tape and length along it; landscape runs
                // the length along X, so the two are exchanged before the Size is built.
                Tools.Swap(ref width, ref length);
            }

            return new Size(width, length);
        }
        #endregion

        #region XMLSerialization

        /// <summary>
        /// Overrides default XML serialization method. 
        /// </summary>
        /// <param name="writer">XMLWriter to write XML into</param>
        public override void WriteXml(XmlWriter writer)
        {
            ContinuousLabelInfo labelInfo = Info as ContinuousLabelInfo;

            writer.WriteAttributeString("Version", Version.ToString());
            writer.WriteAttributeString("Units", "twips");

            writer.WriteElementString("PaperOrientation", PaperOrientation.ToString());

            writer.WriteElementString("Id", labelInfo.Id);
            writer.WriteElementString("PaperName", labelInfo.PaperName);

            writer.WriteElementString("LengthMode", ContinuousLabelMode.ToString());
            writer.WriteElementString("LabelLength", ContinuousLabelLength.ToTwips(96d).ToString(XmlSerializer.XmlNumberFormatInfo));

            XMLSerializationHelpers.Serialize(writer, _layoutManager);
        }

        /// <summary>
        /// Overrieds default XML serialization method
        /// </summary>
        /// <param name="reader">XML content</param>
        public override void ReadXml(XmlReader reader)
        {
            if (reader is XmlTextReader)
                (reader as XmlTextReader).Normalization = false;

            try
            {
                reader.ReadStartElement();
                PaperOrientation = ((PaperOrientation)Enum.Parse(typeof(PaperOrientation), reader.ReadElementContentAsString()));

                string id = null;

                if (reader.Name.Equals("Id"))
                {
                    id = reader.ReadElementContentAsString();
                }

                // Deserialize foreground and background color in a backwards compatible way
                if (reader.Name.Equals("Foreground"))
                {
                    // Colors are read only to move past these elements; the values are not kept.
                    byte a = Convert.ToByte(reader.GetAttribute("Alpha").ToString());
                    byte r = Convert.ToByte(reader.GetAttribute("Red").ToString());
                    byte g = Convert.ToByte(reader.GetAttribute("Green").ToString());
                    byte b = Convert.ToByte(reader.GetAttribute("Blue").ToString());
                    Color foreground = Color.FromArgb(a, r, g, b);
                    reader.ReadElementContentAsString();
                }

                if (reader.Name.Equals("Background"))
                {
                    byte a = Convert.ToByte(reader.GetAttribute("Alpha").ToString());
                    byte r = Convert.ToByte(reader.GetAttribute("Red").ToString());
                    byte g = Convert.ToByte(reader.GetAttribute("Green").ToString());
                    byte b = Convert.ToByte(reader.GetAttribute("Blue").ToString());
                    Color background = Color.FromArgb(a, r, g, b);
                    reader.ReadElementContentAsString();
                }

                string paperName = null;
                if (reader.Name.Equals("PaperName"))
                {
                    paperName = reader.ReadElementContentAsString();
                }
                if (reader.Name.Equals("Platform"))
                {
                    string platform = reader.ReadElementContentAsString();
                }
                if (reader.Name.Equals("DisplayName"))
                {
                    reader.ReadElementContentAsString();
                }

                // Read label mode
                if (reader.Name.Equals("LengthMode"))
                {
                    _lengthMode = ((LabelLengthMode)Enum.Parse(typeof(LabelLengthMode), reader.ReadElementContentAsString()));
                }

                // Read label length
                if (reader.Name.Equals("LabelLength"))
                {
                    _labelLength = reader.ReadElementContentAsDouble().ToPixels(96d);
                }

                // Label info is replaced only when a paper name was read; otherwise the existing
                // info stays.
                if (paperName != null)
                {
                    _labelInfo = new ContinuousLabelInfo(id, paperName);
                }

                if (reader.Name.Equals("RootCell"))
                {
                    _layoutManager = new CellLayoutManager();
                    System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(CellLayoutManager));
        
                    CellLayoutManager layoutManager = serializer.Deserialize(reader) as CellLayoutManager;
                    _layoutManager = layoutManager;
                    AddHandlers();
                }
                reader.ReadEndElement();
            }
            catch (Exception)
            {
                // A failed read goes up to Label.Load, which reports the label as unable to load.
                throw;
            }
        }
        #endregion
        #region IEquatable<ContinuousLabel> Members
        /// <summary>
        /// does equals implementation
        /// </summary>
        /// <param name="other">other item to compare</param>
        /// <returns>comparsion result</returns>
        public bool Equals(ContinuousLabel other)
        {
            if (!EqualsBase(other)) return false;
            // Equality covers mode, length, the override, the label info and the layout, on top of
            // the base checks.
            return
                _lengthMode == other._lengthMode &&
                _labelLength == other._labelLength &&
                MinLengthOverride == other.MinLengthOverride &&
                _labelInfo.Equals(other._labelInfo) &&
                _layoutManager.Equals( other._layoutManager);
        }

        #endregion


    }
    #endregion
}
