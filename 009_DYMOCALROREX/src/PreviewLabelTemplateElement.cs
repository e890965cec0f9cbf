using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DYMO.CALROREX;
using DYMO.CALROREX.Runtime;
using DYMO.Common;
using Label = DYMO.CALROREX.Runtime.Label;
using Printers = DYMO.CALROREX.Printers;

namespace DYMO.WPFCommon
{
    /// <summary>
    /// The design surface of the main window: draws the current label as the current printer
    /// prints it and gives the bounds of its objects for selecting, moving and resizing them.
    /// Die-cut label objects are placed freely inside the printable area; continuous label objects
    /// are placed by the label's cell layout.
    /// </summary>
    public class PreviewLabelTemplateElement : FrameworkElement
    {
        private Label _labelTemplate;

        /// <summary>Raised when another label is set.</summary>
        public event EventHandler UpdateTemplate;

        public Printers Printers { get; set; }
        public LabelTypes LabelTypes { get; set; }

        /// <summary>Address text kept while the label changes (in-place editing, undo).</summary>
        public string GlobalAddressBuffer { get; set; }

        public Label LabelTemplate
        {
            get { return _labelTemplate; }
            set
            {
                _labelTemplate = value;
                UpdatePreview();
                if (UpdateTemplate != null)
                    UpdateTemplate(this, EventArgs.Empty);
            }
        }

        private CalrorexPrinter Printer
        {
            get { return Printers == null ? null : Printers.CurrentPrinter; }
        }

        public void UpdatePreview()
        {
            InvalidateMeasure();
            InvalidateVisual();
        }

        /// <summary>Sets how a continuous label gets its length.</summary>
        public void SetContinuousLabelMode(LabelLengthMode labelLengthMode)
        {
            ContinuousLabel continuousLabel = _labelTemplate as ContinuousLabel;
            if (continuousLabel == null)
                return;
            continuousLabel.ContinuousLabelMode = labelLengthMode;
            UpdatePreview();
        }

        /// <summary>The address kept from the address book (GlobalAddressBuffer) goes into the label's address objects.</summary>
        public void PasteFromAddressBook()
        {
            if (_labelTemplate == null || string.IsNullOrEmpty(GlobalAddressBuffer))
                return;
            foreach (AddressObject addressObject in _labelTemplate.LabelObjects.OfType<AddressObject>())
                addressObject.Data = new TextData(GlobalAddressBuffer);
            UpdatePreview();
        }

        /// <summary>The culture changed: the label's names and texts are drawn again.</summary>
        public void UpdateTemplateName()
        {
            UpdatePreview();
        }

        /// <summary>Sizes change with the printer or measure units: measure and draw again.</summary>
        public void UpdateTemplateDimensions()
        {
            UpdatePreview();
        }

        private Drawing GetDrawing()
        {
            if (_labelTemplate == null || Printer == null)
                return null;
            return LabelTemplateUtils.GetLabelTemplateDrawing(_labelTemplate, Printer, FlowDirection);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            Drawing drawing = GetDrawing();
            return drawing == null ? new Size() : new Size(drawing.Bounds.Right, drawing.Bounds.Bottom);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Drawing drawing = GetDrawing();
            if (drawing != null)
                drawingContext.DrawDrawing(drawing);
        }

        private T WithRenderParams<T>(Func<ContinuousLabel.RenderParams, T> use)
        {
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
                return use((ContinuousLabel.RenderParams)LabelTemplateUtils.GetLabelTemplateRenderParams(_labelTemplate, Printer, dc, FlowDirection));
        }

        /// <summary>Objects with their bounds, back to front.</summary>
        public IEnumerable<LayoutInfo> GetAllLayoutInfo()
        {
            DieCutLabel dieCut = _labelTemplate as DieCutLabel;
            if (dieCut != null)
                return dieCut.ObjectInfos.Select(oi => new LayoutInfo(oi.LabelObject, oi.Bounds, oi.Bounds)).ToList();
            if (!(_labelTemplate is ContinuousLabel) || Printer == null)
                return new List<LayoutInfo>();
            return WithRenderParams(rp => ((ContinuousLabel)_labelTemplate).Layout(rp).ToList());
        }

        public LayoutInfo GetLayoutInfo(LabelObject labelObject)
        {
            return GetAllLayoutInfo().FirstOrDefault(li => li.LabelObject == labelObject);
        }

        /// <summary>The topmost object at the point, or null.</summary>
        public LayoutInfo GetLayoutInfoAt(Point point)
        {
            return GetAllLayoutInfo().LastOrDefault(li => li.ObjectBounds.Contains(point));
        }

        /// <summary>Where objects may be placed: the printable area of the paper (die-cut) or the laid out label (continuous).</summary>
        public Rect PrintableArea
        {
            get
            {
                if (_labelTemplate == null || Printer == null)
                    return Rect.Empty;
                DieCutLabel dieCut = _labelTemplate as DieCutLabel;
                if (dieCut == null)
                    return WithRenderParams(rp => ((ContinuousLabel)_labelTemplate).GetLayoutBounds(rp));
                DieCutLabelInfo info = dieCut.LabelInfo;
                DieCutPaperInfo paper = info.IsCustomPaper ? info.CustomPaperInfo
                    : info.PaperInfo ?? VirtualPapers.Instance.DieCutPapers[Printer.Printer.DriverName, info.PaperName];
                return paper == null ? Rect.Empty : paper.GetPrintableArea(dieCut.PaperOrientation);
            }
        }

        /// <summary>Bounds moved by the offset and kept inside the printable area; the label is not changed. Empty for continuous labels, whose layout places the objects.</summary>
        public Rect PreviewMoveLabelObject(LabelObject labelObject, Rect bounds, Vector offset)
        {
            if (!(_labelTemplate is DieCutLabel))
                return Rect.Empty;
            bounds.Offset(offset);
            return KeepInside(bounds, false);
        }

        /// <summary>Places the object at the bounds (die-cut) and returns where it is now.</summary>
        public Rect MoveLabelObject(LabelObject labelObject, Rect bounds, Point mousePos)
        {
            return ResizeLabelObject(labelObject, bounds);
        }

        /// <summary>Resized bounds cut to the printable area; the label is not changed. Empty for continuous labels.</summary>
        public Rect PreviewResizeLabelObject(LabelObject labelObject, Rect bounds, double dx, double dy, double dw, double dh)
        {
            if (!(_labelTemplate is DieCutLabel))
                return Rect.Empty;
            return KeepInside(bounds, true);
        }

        /// <summary>Sets the object's bounds (die-cut) and returns its bounds after layout.</summary>
        public Rect ResizeLabelObject(LabelObject labelObject, Rect bounds)
        {
            DieCutLabel dieCut = _labelTemplate as DieCutLabel;
            if (dieCut != null)
                dieCut.Move(labelObject, KeepInside(bounds, false));
            UpdatePreview();
            LayoutInfo layoutInfo = GetLayoutInfo(labelObject);
            return layoutInfo == null ? Rect.Empty : layoutInfo.ObjectBounds;
        }

        /// <summary>Moves the bounds into the printable area, or cuts them to it when resizing.</summary>
        private Rect KeepInside(Rect bounds, bool cut)
        {
            Rect area = PrintableArea;
            if (area.IsEmpty)
                return bounds;
            if (cut)
            {
                bounds.Intersect(area);
                return bounds;
            }
            bounds.X = Math.Max(area.Left, Math.Min(bounds.X, area.Right - bounds.Width));
            bounds.Y = Math.Max(area.Top, Math.Min(bounds.Y, area.Bottom - bounds.Height));
            return bounds;
        }
    }
}
