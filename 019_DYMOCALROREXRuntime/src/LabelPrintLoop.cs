/*
 * Prints a label through the DYMO printing layer: for each page it renders the label into a WPF
 * drawing visual, rasterizes it to a GDI bitmap handle and passes that handle, with the page print
 * ticket as XML, to DYMOPrinting. The output goes either to an XPS file or to the printer, in
 * which case a paper offset is also sent. Subclasses supply render parameters, the right-to-left
 * transform and one print-ticket factory per printer kind. Visitors dispatch on the printer's
 * kind, both to check that the print parameters match and to pick the ticket factory. Print must
 * be called after construction. It gets or creates the print queue, prints every copy of every
 * text record, and disposes the queue only when no print job holds it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Printing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// Subclasses implement the abstract members; the base class drives the page loop, sizing,
    /// rasterizing and offset calculation.
    /// </summary>
    public abstract class LabelPrintLoop
    {
        #region Static Declarations
        /// <summary>
        /// Frees the HBITMAP that GetImagePtr creates with GetHbitmap; PrintPage calls it once the
        /// bitmap has been handed to DYMOPrinting, so each page releases its GDI handle.
        /// </summary>
        [DllImport("gdi32")]
        public static extern bool DeleteObject(IntPtr hObject);

        #endregion

        #region Declarations

        /// <summary>
        /// Keyed by the exact paper name. GetOffsetsForDurables takes Item1 for landscape labels
        /// and Item2 for any other orientation. The table is static and shared by every instance.
        /// </summary>
        public static Dictionary<string, Tuple<Point, Point>> DurableOffsets = new Dictionary<string, Tuple<Point, Point>>();

        private readonly Label _label;
        private readonly Printer _printer;
        private readonly LabelPrintParams _printParams;

        #endregion

        #region Properties

        protected Label Label
        {
            get { return _label; }
        }

        protected Printer Printer
        {
            get { return _printer; }
        }

        protected LabelPrintParams PrintParams
        {
            get { return _printParams; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Validation runs before any field is set, so a printer/params mismatch throws
        /// CalrorexRuntimeException and no instance is created.
        /// </summary>
        protected LabelPrintLoop(Label label, Printer printer, LabelPrintParams printParams)
        {
            Validate(printer, printParams);

            _label = label;
            _printer = printer;
            _printParams = printParams;
        }

        /// <summary>
        /// Runs once, before the type is first used, so the durable table is filled before any
        /// offset lookup; Add would throw if a name were added twice.
        /// </summary>
        static LabelPrintLoop()
        {
            DurableOffsets.Add("1933083 Drbl 1 x 1 in", new Tuple<Point, Point>(new Point(3.8,9.6),new Point(5.4,9.6)));
            DurableOffsets.Add("1933084 Drbl 2-1/4 x 1-1/4 in", new Tuple<Point, Point>(new Point(3.8, 5.8), new Point(3.8, 5.8)));
            DurableOffsets.Add("1933085 Drbl 3/4 x 2-1/2 in", new Tuple<Point, Point>(new Point(3.8, 21.8), new Point(5.4, 21.8)));
            DurableOffsets.Add("1933086 Drbl 4 x 6 in", new Tuple<Point, Point>(new Point(5.1, 21.1), new Point(5.4, 21.1)));
            DurableOffsets.Add("1933087 Drbl 2-5/16 x 7-1/2 in", new Tuple<Point, Point>(new Point(3.8, 21.1), new Point(5.4, 21.1)));
            DurableOffsets.Add("1933088 Drbl 2-5/16 x 4 in", new Tuple<Point, Point>(new Point(3.8, 22.4), new Point(5.4, 22.4)));
        }

        #endregion

        #region Private Methods and Properties

        private static void Validate(Printer printer, LabelPrintParams printParams)
        {
            // Double dispatch: the visitor method for the printer's kind checks the parameter
            // type, and DZ printers accept any parameters.
            printer.Visit(new ValidatePrinterVisitor(printParams));
        }

        /// <summary>
        /// A queue already attached to the print job is reused as is. Otherwise one is looked up by
        /// printer name, and the method throws if the name is unknown.
        /// </summary>
        private CalrorexPrintQueue InitPrintQueue()
        {
            if (_printParams.PrintJob != null && _printParams.PrintJob.PrintQueue != null)
                return _printParams.PrintJob.PrintQueue;

            var printQueue = Printer.GetPrintQueue(_printer.Name);

            if (printQueue == null)
            {
                // Invalid print queue name
                throw new CalrorexRuntimeException(
                    String.Format(Strings.InvalidPrintQueueName, _printer.Name),
                    ExceptionId.InvalidPrintQueueName);
            }

            if (_printParams.PrintJob != null)
            {
                // Storing the new queue on the job makes the job its owner, so later calls reuse
                // it and the finally block in Print does not dispose it.
                _printParams.PrintJob.PrintQueue = printQueue;
            }

            return printQueue;
        }

        /// <summary>
        /// Each text record is printed Copies times in a row before the next record starts. For
        /// example, 3 records and Copies = 2 give six pages in the order r1, r1, r2, r2, r3, r3.
        /// Without a TextSet it prints Copies pages with a null record, and Copies = 0 prints
        /// nothing.
        /// </summary>
        internal void Print()
        {
            var printQueue = InitPrintQueue();

            try
            {
                if (_printParams.TextSet != null)
                {
                    foreach (var textRecord in _printParams.TextSet)
                    {
                        for (var copy = 0; copy < _printParams.Copies; ++copy)
                            PrintPage(printQueue.PrintQueue, textRecord);
                    }
                }
                else
                {
                    for (var copy = 0; copy < _printParams.Copies; ++copy)
                        PrintPage(printQueue.PrintQueue, null);
                }
            }
            catch (Exception exception)
            {
                Trace.TraceWarning("LabelPrintLoop.Print(): {0}", ExceptionUtils.GetExceptionTraceInfo(exception));
                // The exception is only traced here and is rethrown unchanged with its original
                // stack.
                throw;
            }
            finally
            {
                try
                {
                    // The queue is disposed only when no print job holds it; a job-held queue
                    // stays open for further calls.
                    if (_printParams.PrintJob == null || _printParams.PrintJob.PrintQueue == null)
                        printQueue.Dispose();
                }
                catch (Exception exception)
                {
                    // A failure during dispose is only traced, so it cannot replace an exception
                    // already propagating from the try block.
                    Trace.TraceWarning("LabelPrintLoop.Print(): {0}", ExceptionUtils.GetExceptionTraceInfo(exception));
                }
            }
        }

        /// <summary>
        /// Renders one page, rasterizes it and submits it. Render params, page ticket, transform
        /// and label size are all worked out inside the drawing context because each depends on the
        /// render params created there.
        /// </summary>
        private void PrintPage(PrintQueue printQueue, ITextRecord textRecord)
        {
            // A non-empty FileName sends the page to an XPS file instead of the printer;
            // GetImagePtr also uses it to choose the pixel format.
            bool isXPSPrint = !String.IsNullOrEmpty(_printParams.FileName);
            var drawingVisual = new LabelDrawingVisual();

            #region Render the label to the drawing visual

            Size labelSize;

            LabelRenderParams renderParams;
            PrintTicket pageTicket;
            using (var drawingContext = drawingVisual.RenderOpen())
            {
                renderParams = GetLabelRenderParams(drawingContext, textRecord);
                // The page ticket is built from the render params before drawing, because the
                // right-to-left transform below needs both of them.
                pageTicket = CreatePagePrintTicket(printQueue, _printParams, renderParams);

                Transform flowDirectionTransform = Transform.Identity;

                #region check if right to left or coninuous mirrored

                // The mirror transform applies for right-to-left flow, and also for left-to-right
                // flow when DZ params ask for mirrored content.
                var is_dz_mirrored = false;
                if (PrintParams is DZPrintParams)
                {
                    is_dz_mirrored = (PrintParams as DZPrintParams).IsContentMirrored;
                }

                if (PrintParams.FlowDirection == FlowDirection.RightToLeft ||
                    (_printParams.FlowDirection == FlowDirection.LeftToRight && is_dz_mirrored == true))
                {
                    flowDirectionTransform = GetRightToLeftTransform(printQueue, pageTicket, renderParams);
                }

                #endregion

                // The transform is pushed before the background and the content so both are
                // flipped together; the Pop in finally keeps push and pop balanced even if Render
                // throws.
                drawingContext.PushTransform(flowDirectionTransform);
                
                // The size is kept outside the using block because it also sets the bitmap's pixel
                // dimensions after the drawing context closes.
                labelSize = GetLabelSize(_label, renderParams);
                DrawLabelBackground(labelSize, drawingContext);
                
                try
                {
                    _label.Render(renderParams);
                }
                finally
                {
                    drawingContext.Pop();
                }
            }

            #endregion

            // Generate bitmap
            var bitmapPtr = GetImagePtr(drawingVisual, labelSize, Printer.Resolutions.FirstOrDefault());

            #region Print the bitmap
            // Get XmlDocument from the page ticket stream
            var printTicket = new XmlDocument();
            // The ticket stream is loaded into an XmlDocument only so its OuterXml string can be
            // passed to the native print call.
            printTicket.Load(pageTicket.GetXmlStream());

            if (isXPSPrint)
            {
                // Add new label to Xps PrintJob
                DYMOPrinting.AddLabelToXpsPrintJob(Printer.Name, bitmapPtr, printTicket.OuterXml, PrintParams.FileName);
            }
            else
            {
                // Add new label to PrintJob
                var xps_res = DYMOPrinting.AddLabelToPrintJob(Printer.Name, bitmapPtr, printTicket.OuterXml, GetLabelOffsets(_label).Y, GetLabelOffsets(_label).X);
                // The printing status is only traced; the page loop goes on whatever value was
                // returned.
                Trace.WriteLine(String.Format("Status for job sent to printer {0} i {1}", Printer.Name, xps_res));
            }
            #endregion

            // Must follow the DYMOPrinting call, since that call reads the bitmap through this
            // handle.
            DeleteObject(bitmapPtr);
        }

        #region label offsets

        /// <summary>
        /// Converts the DIP size to device pixels as size × dpi / DipsPerInch and draws a white
        /// rectangle of that many units, so transparent areas rasterize as white. For example, a
        /// width of two inches' worth of DIPs at 300 dpi gives 600.
        /// </summary>
        private void DrawLabelBackground(Size labelSize, DrawingContext drawingContext)
        {
            var printerResolution = Printer.Resolutions.FirstOrDefault();
            var labelW = Convert.ToInt32((labelSize.Width * printerResolution.X) / Consts.DipsPerInch);
            var labelH = Convert.ToInt32((labelSize.Height * printerResolution.Y) / Consts.DipsPerInch);

            drawingContext.DrawRectangle(
                Brushes.White,
                null,
                new Rect(new Point(0, 0), new Size(labelW, labelH)));
        }

        /// <summary>
        /// Returns the printable size of a die-cut label, from its custom paper or from the virtual
        /// paper matching the driver and paper name; any other label type gives an empty Size.
        /// </summary>
        private Size GetPrintableSize(Label label)
        {
            var labelPrintableSize = new Size();

            if (_label is DieCutLabel)
            {
                var diecutLabel = _label as DieCutLabel;
                var labelInfo = diecutLabel.Info as DieCutLabelInfo;
                if (labelInfo.IsCustomPaper)
                {
                    labelPrintableSize = labelInfo.CustomPaperInfo.PrintableSize;
                }
                else
                {
                    var diecutPaper = VirtualPapers.Instance.DieCutPapers[Printer.DriverName, labelInfo.PaperName];
                    labelPrintableSize = diecutPaper.PrintableSize;
                }
            }

            return labelPrintableSize;
        }

        /// <summary>
        /// Same lookup as GetPrintableSize but for the printable origin; non-die-cut labels give
        /// (0, 0).
        /// </summary>
        private Point GetPrintableOrigin(Label label)
        {
            var labelPrintableOrigin = new Point(0, 0);

            if (_label is DieCutLabel)
            {
                var diecutLabel = _label as DieCutLabel;
                var labelInfo = diecutLabel.Info as DieCutLabelInfo;
                if (labelInfo.IsCustomPaper)
                {
                    labelPrintableOrigin = labelInfo.CustomPaperInfo.PrintableOrigin;
                }
                else
                {
                    var diecutPaper = VirtualPapers.Instance.DieCutPapers[Printer.DriverName, labelInfo.PaperName];
                    labelPrintableOrigin = diecutPaper.PrintableOrigin;
                }
            }

            return labelPrintableOrigin;
        }

        /// <summary>
        /// Works out the offset sent with a direct print job; PrintPage passes its Y first and its
        /// X second. Custom paper returns its stored Offset unchanged. A paper found in neither the
        /// virtual papers nor the printer's list, or a printer that throws NotImplementedException,
        /// gives (0, 0). Continuous labels also give (0, 0).
        /// </summary>
        private Point GetLabelOffsets(Label label)
        {
            var vlabelOffset = new Point(0, 0);

            if (label is DieCutLabel)
            {
                var diecutLabel = label as DieCutLabel;
                var labelInfo = diecutLabel.Info as DieCutLabelInfo;
                var name = labelInfo.PaperName;

                if (diecutLabel.LabelInfo.IsCustomPaper)
                {
                    return labelInfo.CustomPaperInfo.Offset;
                }
                var paperInfo = VirtualPapers.Instance.DieCutPapers[Printer.DriverName, name];
                
                if (paperInfo == null)
                {                    
                    try
                    {
                        paperInfo = Printer.DieCutPapers[name];
                        if (paperInfo == null)
                        {
                            return new Point(0, 0);
                        }
                    }
                    catch (NotImplementedException)
                    {
                        return new Point(0, 0);
                    }
                }

                // Papers not defined by the driver use the durable table's origin when it has any
                // positive coordinate, and otherwise their own printable origin. A positive paper
                // offset is then subtracted. Portrait swaps X and Y: "1933083 Drbl 1 x 1 in" in
                // portrait with zero paper offset takes Item2 (5.4, 9.6) and returns (9.6, 5.4).
                if (!paperInfo.IsDriverDefined)
                {
                    var labelOffset = GetOffsetsForDurables(paperInfo.Name, label.PaperOrientation);
                    var printableOrigin = paperInfo.PrintableOrigin;

                    if (labelOffset.X > 0.0 || labelOffset.Y > 0.0)
                        printableOrigin = labelOffset;

                    if (paperInfo.Offset.X > 0.0 || paperInfo.Offset.Y > 0.0)
                    {
                        // With a paper offset the subtraction keeps axis pairing: landscape origin
                        // (3.8, 5.8) minus offset (1, 1) gives (2.8, 4.8).
                        if (this.Label.PaperOrientation == PaperOrientation.Portrait)
                            vlabelOffset = new Point((printableOrigin.Y - paperInfo.Offset.Y), (printableOrigin.X - paperInfo.Offset.X));
                        else
                            vlabelOffset = new Point((printableOrigin.X - paperInfo.Offset.X), (printableOrigin.Y - paperInfo.Offset.Y));
                    }
                    else
                        if (this.Label.PaperOrientation == PaperOrientation.Landscape)
                            vlabelOffset = new Point(printableOrigin.X, printableOrigin.Y);
                        else
                            vlabelOffset = new Point(printableOrigin.Y, printableOrigin.X);
                }
                else
                {
                    // Driver-defined papers get no offset in landscape; in portrait they get the
                    // printable origin with X and Y swapped.
                    if (this.Label.PaperOrientation == PaperOrientation.Landscape)
                    {
                        vlabelOffset = new Point(0, 0);
                    }
                    else
                    {
                        var lo = paperInfo.PrintableOrigin;
                        vlabelOffset = new Point(lo.Y, lo.X);
                    }
                }
            }

            return vlabelOffset;
        }

        #endregion

        /// <summary>
        /// An unknown paper name returns (0, 0), which GetLabelOffsets treats as "no durable
        /// override" because neither coordinate is positive.
        /// </summary>
        private Point GetOffsetsForDurables(string paperName, PaperOrientation orientation)
        {
            var poffsets = new Point(0, 0);
            if (DurableOffsets.ContainsKey(paperName))
            {
                poffsets = orientation == PaperOrientation.Landscape ? 
                                DurableOffsets[paperName].Item1 : DurableOffsets[paperName].Item2;
            }

            return poffsets;
        }

        /// <summary>
        /// Die-cut labels take their size from custom paper, then the virtual paper, then the
        /// printer's own paper list. Continuous labels use the printable width and base length from
        /// the continuous render params, so renderParams must be ContinuousLabel.RenderParams
        /// there. Landscape swaps width and height in both cases, and any other label type gives an
        /// empty Size.
        /// </summary>
        private Size GetLabelSize(Label label, LabelRenderParams renderParams)
        {
            var labelSize = new Size();

            if (_label is DieCutLabel)
            {
                var diecutLabel = _label as DieCutLabel;
                var labelInfo = diecutLabel.Info as DieCutLabelInfo;
                if (labelInfo.IsCustomPaper)
                {
                    labelSize = labelInfo.CustomPaperInfo.Size;
                }
                else
                {
                    var diecutPaper = VirtualPapers.Instance.DieCutPapers[Printer.DriverName, labelInfo.PaperName];
                    if (diecutPaper == null)
                        diecutPaper = Printer.DieCutPapers[labelInfo.PaperName];
                    labelSize = diecutPaper.Size;
                }
                if (_label.PaperOrientation == PaperOrientation.Landscape)
                {
                    labelSize = new Size(labelSize.Height, labelSize.Width);
                }
            }
            else if (_label is ContinuousLabel)
            {
                var continuousLabel = _label as ContinuousLabel;
                var labelInfo = continuousLabel.LabelInfo;
                var baseLength = continuousLabel.GetBaseContinuousLabelLength(renderParams as ContinuousLabel.RenderParams);
                labelSize = new Size((renderParams as ContinuousLabel.RenderParams).ContinuousLabelMetrics.PrintableWidth, baseLength);
                if (_label.PaperOrientation == PaperOrientation.Landscape)
                {
                    labelSize = new Size(labelSize.Height, labelSize.Width);
                }
            }

            return labelSize;
        }

        /// <summary>
        /// Renders the visual at the printer resolution, using the same size × dpi / DipsPerInch
        /// pixel conversion as the background. It encodes the image as BMP in memory, loads it into
        /// a System.Drawing.Bitmap and returns a new GDI HBITMAP that the caller must free with
        /// DeleteObject.
        /// </summary>
        private IntPtr GetImagePtr(DrawingVisual dv, Size labelSize, Resolution resolution)
        {
            var labelW = Convert.ToInt32((labelSize.Width * resolution.X) / Consts.DipsPerInch);
            var labelH = Convert.ToInt32((labelSize.Height * resolution.Y) / Consts.DipsPerInch);
            var bit = new RenderTargetBitmap(labelW, labelH, resolution.X, resolution.Y, PixelFormats.Default);
            bit.Render(dv);

            var encoder = new BmpBitmapEncoder();

            if (String.IsNullOrEmpty(_printParams.FileName))
            {
                // Direct printer jobs get a Gray32Float conversion of the render, while XPS output
                // keeps the rendered pixel format.
                var format = new FormatConvertedBitmap(bit, PixelFormats.Gray32Float, null, 0);
                encoder.Frames.Add(BitmapFrame.Create(format));
            }
            else
            {
                encoder.Frames.Add(BitmapFrame.Create(bit));
            }

            System.Drawing.Bitmap bitmap;
            IntPtr hBitmap;

            using (Stream bmpStream = new MemoryStream())
            {
                encoder.Save(bmpStream);
                bitmap = new System.Drawing.Bitmap(bmpStream);
                hBitmap = bitmap.GetHbitmap();
            }

            return hBitmap;
        }

        #endregion

        #region Protected Method

        protected abstract Vector GetPageVisualOffset(PrintQueue printQueue, PrintTicket printTicket, LabelRenderParams renderParams);

        /// <summary>
        /// Called by PrintPage only for right-to-left flow or mirrored DZ content; the returned
        /// transform wraps both the background and the label content.
        /// </summary>
        protected abstract Transform GetRightToLeftTransform(PrintQueue printQueue, PrintTicket printTicket, LabelRenderParams renderParams);

        /// <summary>
        /// Called by CreatePrintTicketPrinterVisitor for LabelWriter printers; when
        /// isDocPrintTicket is true, renderParams is null.
        /// </summary>
        protected abstract LabelWriterPrintTicket CreateLabelWriterPrintTicket(PrintQueue printQueue, LabelPrintParams printParams, LabelRenderParams renderParams, bool isDocPrintTicket);

        /// <summary>
        /// Called by CreatePrintTicketPrinterVisitor for tape printers; when isDocPrintTicket is
        /// true, renderParams is null.
        /// </summary>
        protected abstract TapePrintTicket CreateTapePrintTicket(PrintQueue printQueue, LabelPrintParams printParams, LabelRenderParams renderParams, bool isDocPrintTicket);

        /// <summary>
        /// Called by CreatePrintTicketPrinterVisitor for DZ printers; when isDocPrintTicket is
        /// true, renderParams is null.
        /// </summary>
        protected abstract DZPrintTicket CreateDZPrintTicket(PrintQueue printQueue, LabelPrintParams printParams, LabelRenderParams renderParams, bool isDocPrintTicket);

        /// <summary>
        /// Called once per page inside the open drawing context; the result drives the page ticket,
        /// the transform, the label size and Label.Render, and textRecord is null when there is no
        /// TextSet.
        /// </summary>
        protected abstract LabelRenderParams GetLabelRenderParams(DrawingContext drawingContext, ITextRecord textRecord);

        #region Print Ticket Support

        /// <summary>
        /// Lets the printer pick, through the visitor, which ticket factory runs, then returns the
        /// ticket that factory produced.
        /// </summary>
        protected virtual PrintTicket CreatePrintTicket(PrintQueue printQueue, LabelPrintParams printParams, LabelRenderParams renderParams, bool isDocPrintTicket)
        {
            var visitor = new CreatePrintTicketPrinterVisitor(this, printQueue, printParams, renderParams, isDocPrintTicket);
            _printer.Visit(visitor);

            return visitor.PrintTicket;
        }

        protected virtual PrintTicket CreateDocPrintTicket(PrintQueue printQueue, LabelPrintParams printParams)
        {
            // Document tickets carry no render params, so every ticket factory must accept null
            // renderParams when isDocPrintTicket is true.
            return CreatePrintTicket(printQueue, printParams, null, true);
        }

        protected virtual PrintTicket CreatePagePrintTicket(PrintQueue printQueue, LabelPrintParams printParams, LabelRenderParams renderParams)
        {
            return CreatePrintTicket(printQueue, printParams, renderParams, false);
        }

        #endregion

        #endregion

        #region Private Printer Visitor Classes

        /// <summary>
        /// Checks that the params subtype matches the printer kind: LabelWriter printers need
        /// LabelWriterPrintParams and tape printers need TapePrintParams.
        /// </summary>
        private class ValidatePrinterVisitor : IPrinterVisitor
        {
            private readonly LabelPrintParams _printParams;

            public ValidatePrinterVisitor(LabelPrintParams printParams)
            {
                _printParams = printParams;
            }

            /// <summary>
            /// DZ printers are not checked, so any LabelPrintParams passes.
            /// </summary>
            public void VisitDZPrinter(DZPrinter printer)
            {
            }

            public void VisitLabelWriterPrinter(LabelWriterPrinter printer)
            {
                if (!(_printParams is LabelWriterPrintParams))
                    throw new CalrorexRuntimeException(
                        Strings.Label_InvalidLabelWriterPrintParams,
                        ExceptionId.InvalidPrinterParams);
            }

            public void VisitTapePrinter(TapePrinter printer)
            {
                if (!(_printParams is TapePrintParams))
                    throw new CalrorexRuntimeException(
                        Strings.Label_InvalidTapePrintParams,
                        ExceptionId.InvalidPrinterParams);
            }
        }

        /// <summary>
        /// Holds the ticket arguments, calls the loop's factory for the visited printer kind and
        /// keeps the unwrapped PrintTicket for CreatePrintTicket to read after Visit returns.
        /// </summary>
        private class CreatePrintTicketPrinterVisitor : IPrinterVisitor
        {
            private readonly PrintQueue _printQueue;
            private readonly LabelPrintLoop _labelPrintLoop;
            private readonly LabelPrintParams _printParams;
            private readonly LabelRenderParams _renderParams;
            private readonly bool _isDocPrintTicket;
            /// <summary>
            /// Stays null until one of the Visit methods runs.
            /// </summary>
            private PrintTicket _printTicket;

            public PrintTicket PrintTicket
            {
                get { return _printTicket; }
            }

            public CreatePrintTicketPrinterVisitor(
                LabelPrintLoop labelPrintLoop,
                PrintQueue printQueue,
                LabelPrintParams printParams,
                LabelRenderParams renderParams,
                bool isDocPrintTicket)
            {
                _printQueue = printQueue;
                _renderParams = renderParams;
                _printParams = printParams;
                _labelPrintLoop = labelPrintLoop;
                _isDocPrintTicket = isDocPrintTicket;
            }

            public void VisitDZPrinter(DZPrinter printer)
            {
                _printTicket = _labelPrintLoop.CreateDZPrintTicket(_printQueue, _printParams, _renderParams, _isDocPrintTicket).PrintTicket;
            }

            public void VisitLabelWriterPrinter(LabelWriterPrinter printer)
            {
                _printTicket =
                    _labelPrintLoop.CreateLabelWriterPrintTicket(_printQueue, _printParams, _renderParams, _isDocPrintTicket).PrintTicket;
            }

            public void VisitTapePrinter(TapePrinter printer)
            {
                _printTicket =
                    _labelPrintLoop.CreateTapePrintTicket(_printQueue, _printParams, _renderParams, _isDocPrintTicket).PrintTicket;
            }
        }

        #endregion
    }
}
