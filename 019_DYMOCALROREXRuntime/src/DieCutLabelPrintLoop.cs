/*
 * Prints die-cut labels on DZ and LabelWriter printers. The print loop rejects tape printers and
 * unsupported paper while it is constructed, then supplies the printer-specific pieces the base
 * loop requests. Those pieces are the print ticket, the page offset, a right-to-left mirror
 * transform and the render parameters. Each printer-dependent step creates a small visitor, passes
 * it to Printer.Visit so the method for the concrete printer type runs, and then reads the
 * visitor's result. The ticket builders request paper by name when the driver already defines it.
 * Otherwise they send a custom size clamped to the printer's minimum and maximum custom size. All
 * of these steps read paper name, custom-paper info and orientation from the same label.
 */
using System;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Media;
using DYMO.Common;
using DYMO.CALROREX.Runtime.PrinterSupport;

namespace DYMO.CALROREX.Runtime
{
    internal class DieCutLabelPrintLoop : LabelPrintLoop
    {
        /// <summary>
        /// Typed reference to the label also passed to the base; every visitor and ticket builder
        /// reads its paper and orientation from here.
        /// </summary>
        private readonly DieCutLabel _label;

        public DieCutLabelPrintLoop(DieCutLabel label, Printer printer, LabelPrintParams printParams)
            : base(label, printer, printParams)
        {
            // Runs after the base constructor; a throw here aborts construction, so no loop exists
            // for a tape printer or a paper the printer does not list.
            Validate(label, printer, printParams);
            _label = label;
        }

        /// <summary>
        /// Papers whose LabelWriter custom size is built with the height-derived value as width and
        /// the width-derived value as height; Contains on an array compares names exactly,
        /// including case.
        /// </summary>
        private static readonly string[] NO_SWAP_PAPERS = new string[]
                                                                {
                                                                    "30327 File Folder - offset",
                                                                    "30373 Price Tag Label - offset",
                                                                    "30854 CD Label - offset",
                                                                    "99016 Video Spine - offset",
                                                                    "99016 Video Top - offset"
                                                                };


        /// <summary>
        /// A null or empty paper name passes the check on both DZ and LabelWriter printers.
        /// </summary>
        private static void Validate(DieCutLabel label, Printer printer, LabelPrintParams printParams)
        {
            // Throws CalrorexRuntimeException for a tape printer or for a paper name the printer's list
            // does not support.
            printer.Visit(new ValidateVisitor(label));
        }

        protected override Vector GetPageVisualOffset(PrintQueue printQueue, PrintTicket printTicket,
                                                      LabelRenderParams renderParams)
        {
            // The visitor's Result stays the zero vector whenever the visited method assigns
            // nothing, such as driver-defined LabelWriter paper or an orientation other than
            // landscape or portrait.
            var visitor = new GetPageVisualOffsetVisitor(_label, printQueue, printTicket, renderParams);
            Printer.Visit(visitor);
            return visitor.Result;
        }

        protected override Transform GetRightToLeftTransform(PrintQueue printQueue, PrintTicket printTicket,
                                                             LabelRenderParams renderParams)
        {
            // A tape printer makes this visitor throw NotImplementedException.
            var visitor = new GetRightToLeftTransformVisitor(_label);
            Printer.Visit(visitor);
            return visitor.Result;
        }

        protected override DZPrintTicket CreateDZPrintTicket(PrintQueue printQueue, LabelPrintParams printParams,
                                                             LabelRenderParams renderParams, bool isDocPrintTicket)
        {
            // Both values come from as-casts, so this method expects a DZPrinter and
            // DZPrintParams; any other type gives null and the member accesses below would throw.
            DZPrintParams dzPrintParams = printParams as DZPrintParams;
            DZPrinter dzPrinter = Printer as DZPrinter;
            DZPrintTicket printTicket = new DZPrintTicket(printQueue);

            string paperName = _label.LabelInfo.PaperName;
            DieCutPaperInfo paperInfo;
            // Custom paper carries its own info; stock paper is found by name in the consumable
            // list, and the as-cast gives null if that consumable's info is not die-cut.
            if (_label.LabelInfo.IsCustomPaper)
            {
                paperInfo = _label.LabelInfo.CustomPaperInfo;
            }
            else
            {
                paperInfo = dzPrinter.DZConsumables[_label.LabelInfo.PaperName].InternalPaperInfo as DieCutPaperInfo;
            }

            bool isCustom = false;
            if (_label.LabelInfo.IsCustomPaper)
            {
                isCustom = true;
                paperName = _label.LabelInfo.CustomPaperInfo.Name;
                // For custom paper, the first consumable whose LabelID equals the label's Id
                // supplies the name; with no match the custom paper's own name is kept.
                if (Printer is DZPrinter)
                {
                    DZConsumable custTape = (from mp in (Printer as DZPrinter).DZConsumables
                                             where mp.LabelID == _label.Info.Id
                                             select mp).FirstOrDefault();

                    if (custTape != null)
                    {
                        paperName = custTape.Name.ToString();
                    }
                }
            }

            bool isUserPreSizedRtk = false;
            // Exact, case-sensitive match; only this name sets the pre-sized flag that every
            // ticket constructor below receives.
            if (paperName.Equals("Pre-Sized RTK with Header"))
            {
                isUserPreSizedRtk = true;
            }

            // Stock paper the driver defines is requested by name alone, so no custom size is
            // computed.
            if (!_label.LabelInfo.IsCustomPaper && paperInfo.IsDriverDefined)
            {
                return new DZPrintTicket(printQueue, paperName, _label.PaperOrientation, dzPrintParams.TapeCutMode,
                                         isUserPreSizedRtk);
            }

            Size customSize = new Size();
            // Each dimension is full paper size plus offset, clamped to the printer's custom
            // range: with a range of 10 to 100, width 95 plus offset 8 becomes 100 and width 5
            // plus offset 2 becomes 10.
            customSize = GetCustomPaperSize(dzPrinter, paperInfo);
            if (_label.LabelInfo.IsCustomPaper)
            {
                // The height grows by Leader minus Trailer of the consumable named paperName, e.g.
                // leader 5 and trailer 2 add 3; a negative difference shrinks it, and the sum is
                // not clamped again.
                if (dzPrintParams.IsLeaderMatchTrailer)
                {
                    ContinuousPaperInfo contPaperInfo = dzPrinter.DZConsumables[paperName].InternalPaperInfo as ContinuousPaperInfo;
                    if ((contPaperInfo) != null)
                        customSize.Height += (contPaperInfo.Leader - contPaperInfo.Trailer);
                }

                // Custom DZ paper takes its width from the tape name through TapeNameToTapeWidth,
                // not from customSize.Width; only the computed height is used.
                printTicket = new DZPrintTicket(printQueue, TapeIDUtils.TapeNameToTapeWidth(paperName).Value, customSize.Height,
                                        _label.PaperOrientation, dzPrintParams.TapeCutMode, dzPrintParams.TapeAlignment, isCustom, isUserPreSizedRtk);
                return printTicket;
            }
            else
            {
                // Non-custom paper the driver does not define is sent with both clamped dimensions
                // and isCustom false.
                return new DZPrintTicket(printQueue, customSize.Width, customSize.Height, _label.PaperOrientation,
                                 isCustom, dzPrintParams.TapeCutMode, isUserPreSizedRtk);
            }
        }

        protected override LabelWriterPrintTicket CreateLabelWriterPrintTicket(PrintQueue printQueue,
                                                                               LabelPrintParams printParams,
                                                                               LabelRenderParams renderParams,
                                                                               bool isDocPrintTicket)
        {
            // Parameters are read from the PrintParams property rather than the printParams
            // argument; the density passed to both tickets below comes from this ticket built from
            // the queue alone.
            LabelWriterPrintParams lwPrintParams = PrintParams as LabelWriterPrintParams;
            LabelWriterPrinter lwPrinter = Printer as LabelWriterPrinter;
            LabelWriterPrintTicket printTicket = new LabelWriterPrintTicket(printQueue);

            string paperName = _label.LabelInfo.PaperName;
            DieCutPaperInfo paperInfo;
            if (_label.LabelInfo.IsCustomPaper)
            {
                paperInfo = _label.LabelInfo.CustomPaperInfo;
            }
            else
            {
                // Stock LabelWriter paper is looked up directly in the printer's die-cut paper
                // list by name.
                paperInfo = lwPrinter.DieCutPapers[_label.LabelInfo.PaperName];
            }

            if (!_label.LabelInfo.IsCustomPaper && paperInfo.IsDriverDefined)
            {
                return new LabelWriterPrintTicket(printQueue, paperName, _label.PaperOrientation, printTicket.PrintDensity,
                                                  lwPrintParams.PrintQuality, lwPrintParams.RollSelection, lwPrintParams.MediaType);
            }

            Size customSize = new Size();
            // LabelWriter custom sizes start from PrintableSize rather than the full Size used for
            // DZ printers, and the paper name is passed along with isCustom false.
            customSize = GetCustomPaperSize(lwPrinter as LabelWriterPrinter, paperInfo);
            return new LabelWriterPrintTicket(printQueue, customSize.Width, customSize.Height, _label.PaperOrientation,
                                              printTicket.PrintDensity, lwPrintParams.PrintQuality, lwPrintParams.RollSelection, lwPrintParams.MediaType, false, _label.LabelInfo.PaperName);
        }

        /// <summary>
        /// Both values are clamped against their own axis range. For a name in NO_SWAP_PAPERS the
        /// results swap places, so printable 200 by 50 with zero offset yields width 50 and height
        /// 200; any other paper yields width 200 and height 50.
        /// </summary>
        private static Size GetCustomPaperSize(LabelWriterPrinter printer, DieCutPaperInfo paperInfo)
        {
            Size customSize;
            if (NO_SWAP_PAPERS.Contains(paperInfo.Name))
            {
                customSize = new Size(
                    Math.Max(printer.MinCustomSize.Height,
                             Math.Min(printer.MaxCustomSize.Height,
                                      paperInfo.PrintableSize.Height + paperInfo.Offset.Y)),
                    Math.Max(printer.MinCustomSize.Width,
                             Math.Min(printer.MaxCustomSize.Width,
                                      paperInfo.PrintableSize.Width + paperInfo.Offset.X)));
            }
            else
            {
                customSize = new Size(
                    Math.Max(printer.MinCustomSize.Width,
                             Math.Min(printer.MaxCustomSize.Width,
                                      paperInfo.PrintableSize.Width + paperInfo.Offset.X)),
                    Math.Max(printer.MinCustomSize.Height,
                             Math.Min(printer.MaxCustomSize.Height,
                                      paperInfo.PrintableSize.Height + paperInfo.Offset.Y)));
            }

            return customSize;
        }

        /// <summary>
        /// Unlike the LabelWriter overload, this never swaps the axes and starts from the full
        /// paper Size plus offset.
        /// </summary>
        private static Size GetCustomPaperSize(DZPrinter printer, DieCutPaperInfo paperInfo)
        {
            Size customSize;
            customSize = new Size(
                Math.Max(printer.MinCustomSize.Width,
                            Math.Min(printer.MaxCustomSize.Width,
                                    paperInfo.Size.Width + paperInfo.Offset.X)),
                Math.Max(printer.MinCustomSize.Height,
                         Math.Min(printer.MaxCustomSize.Height,
                                  paperInfo.Size.Height + paperInfo.Offset.Y)));

            return customSize;
        }

        [NoCoverage]
        protected override TapePrintTicket CreateTapePrintTicket(PrintQueue printQueue, LabelPrintParams printParams,
                                                                 LabelRenderParams renderParams, bool isDocPrintTicket)
        {
            // Validate already rejects tape printers during construction, so a die-cut loop is not
            // expected to reach this.
            throw new NotImplementedException();
        }

        protected override LabelRenderParams GetLabelRenderParams(DrawingContext drawingContext,
                                                                  ITextRecord textRecord)
        {
            // DZ and LabelWriter printers both get their render parameters from the same routine
            // in the visitor.
            var visitor = new GetLabelRenderParamsVisitor(this, drawingContext, textRecord, PrintParams);
            Printer.Visit(visitor);
            return visitor.RenderParams;
        }

        /// <summary>
        /// Checks the label's paper against the visited printer. DZ printers use their consumable
        /// list, LabelWriter printers use their die-cut paper list, and tape printers are always
        /// rejected.
        /// </summary>
        private class ValidateVisitor : IPrinterVisitor
        {
            private readonly DieCutLabel _label;

            public ValidateVisitor(DieCutLabel label)
            {
                _label = label;
            }

            public void VisitDZPrinter(DZPrinter printer)
            {
                string paperName = _label.LabelInfo.PaperName;
                if (!String.IsNullOrEmpty(_label.LabelInfo.PaperName) && !printer.DZConsumables.IsPaperSupported(_label.LabelInfo.PaperName))
                {
                    throw new CalrorexRuntimeException(String.Format(Strings.UnsupportedPaper, paperName, printer.Name), ExceptionId.UnsupportedPaper);
                }
            }

            public void VisitLabelWriterPrinter(LabelWriterPrinter printer)
            {
                string paperName = _label.LabelInfo.PaperName;
                if (!String.IsNullOrEmpty(_label.LabelInfo.PaperName) && !printer.DieCutPapers.IsPaperSupported(_label.LabelInfo.PaperName))
                {
                    throw new CalrorexRuntimeException(String.Format(Strings.UnsupportedPaper, paperName, printer.Name), ExceptionId.UnsupportedPaper);
                }
            }

            public void VisitTapePrinter(TapePrinter printer)
            {
                throw new CalrorexRuntimeException(Strings.DieCutLabelInvalidPrinter, ExceptionId.UnsupportedPrinterType);
            }
        }

        /// <summary>
        /// Computes how far the page content is shifted on the printed page; the result is read
        /// after Printer.Visit returns.
        /// </summary>
        private class GetPageVisualOffsetVisitor : IPrinterVisitor
        {
            private readonly DieCutLabel _label;
            private Vector _result;
            private readonly PrintQueue _printQueue;
            private readonly PrintTicket _printTicket;
            private readonly LabelRenderParams _renderParams;

            public Vector Result
            {
                get { return _result; }
            }

            public GetPageVisualOffsetVisitor(DieCutLabel label)
            {
                _label = label;
            }

            public GetPageVisualOffsetVisitor(DieCutLabel label, PrintQueue printQueue, PrintTicket printTicket,
                                              LabelRenderParams renderParams)
            {
                _label = label;
                _printQueue = printQueue;
                _printTicket = printTicket;
                _renderParams = renderParams;
            }

            public void VisitDZPrinter(DZPrinter printer)
            {
                DieCutPaperInfo paperInfo;
                if (_label.LabelInfo.IsCustomPaper)
                {
                    paperInfo = _label.LabelInfo.CustomPaperInfo;
                }
                else
                {
                    paperInfo = printer.DZConsumables[_label.LabelInfo.PaperName].InternalPaperInfo as DieCutPaperInfo;
                }
            }

            public void VisitLabelWriterPrinter(LabelWriterPrinter printer)
            {
                DieCutPaperInfo paperInfo;
                if (_label.LabelInfo.IsCustomPaper)
                {
                    paperInfo = _label.LabelInfo.CustomPaperInfo;
                }
                else
                {
                    paperInfo = printer.DieCutPapers[_label.LabelInfo.PaperName];
                }

                // Only custom paper, or stock paper the driver does not define, gets a nonzero
                // offset; other paper keeps the default zero vector.
                if (_label.LabelInfo.IsCustomPaper || !paperInfo.IsDriverDefined)
                {
                    switch (_label.PaperOrientation)
                    {
                        case PaperOrientation.Landscape:
                            // Offset minus printable origin on each axis, e.g. offset (4, 2) and
                            // origin (1, 1) give (3, 1).
                            _result = new Vector(
                                paperInfo.Offset.X - paperInfo.PrintableOrigin.X,
                                paperInfo.Offset.Y - paperInfo.PrintableOrigin.Y);
                            break;
                        case PaperOrientation.Portrait:
                            // Portrait swaps the axes. X is Offset.Y minus PrintableOrigin.Y. Y is
                            // the negated width left outside the printable area and its origin:
                            // width 100, printable 80 and origin 5 give -(100-80-5) = -15.
                            _result = new Vector(paperInfo.Offset.Y - paperInfo.PrintableOrigin.Y,
                                                 -(paperInfo.Size.Width - paperInfo.PrintableSize.Width -
                                                   paperInfo.PrintableOrigin.X));
                            break;
                    }
                }
            }

            [NoCoverage]
            public void VisitTapePrinter(TapePrinter printer)
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Builds the mirror transform used for right-to-left layout; both printer kinds share one
        /// geometry and differ only in where the paper info comes from.
        /// </summary>
        private class GetRightToLeftTransformVisitor : IPrinterVisitor
        {
            private readonly DieCutLabel _label;
            private Transform _result;

            public Transform Result
            {
                get { return _result; }
            }

            public GetRightToLeftTransformVisitor(DieCutLabel label)
            {
                _label = label;
            }

            public void VisitDZPrinter(DZPrinter printer)
            {
                DieCutPaperInfo paperInfo;
                if (_label.LabelInfo.IsCustomPaper)
                {
                    paperInfo = _label.LabelInfo.CustomPaperInfo;
                }
                else
                {
                    paperInfo = printer.DZConsumables[_label.LabelInfo.PaperName].InternalPaperInfo as DieCutPaperInfo;
                }

                _result = GetRightToLeftTransform(_label.PaperOrientation, paperInfo);
            }

            public void VisitLabelWriterPrinter(LabelWriterPrinter printer)
            {
                DieCutPaperInfo paperInfo;
                if (_label.LabelInfo.IsCustomPaper)
                {
                    paperInfo = _label.LabelInfo.CustomPaperInfo;
                }
                else
                {
                    paperInfo = printer.DieCutPapers[_label.LabelInfo.PaperName];
                }

                _result = GetRightToLeftTransform(_label.PaperOrientation, paperInfo);
            }

            /// <summary>
            /// Children apply in order, first a flip and then a shift back into positive range.
            /// Landscape flips x and adds PrintableSize.Width + 2*PrintableOrigin.X, so with width
            /// 80 and origin 5, x=5 maps to -5+90=85 and x=85 to 5. Portrait flips y likewise. Any
            /// other orientation returns an empty group, which is the identity.
            /// </summary>
            private TransformGroup GetRightToLeftTransform(PaperOrientation orientation, DieCutPaperInfo paperInfo)
            {
                var transform = new TransformGroup();
                switch (orientation)
                {
                    case PaperOrientation.Landscape:
                        transform.Children.Add(new ScaleTransform(-1, 1));
                        transform.Children.Add(
                            new TranslateTransform(paperInfo.PrintableSize.Width + 2*paperInfo.PrintableOrigin.X, 0));
                        break;
                    case PaperOrientation.Portrait:
                        transform.Children.Add(new ScaleTransform(1, -1));
                        transform.Children.Add(new TranslateTransform(0,
                                                                      2*paperInfo.Size.Width -
                                                                      paperInfo.PrintableSize.Width -
                                                                      2*paperInfo.PrintableOrigin.X));
                        break;
                }
                return transform;
            }

            [NoCoverage]
            public void VisitTapePrinter(TapePrinter printer)
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Produces the render parameters; DZ and LabelWriter printers share one routine, and tape
        /// printers throw.
        /// </summary>
        private class GetLabelRenderParamsVisitor : IPrinterVisitor
        {
            private readonly DieCutLabelPrintLoop _printLoop;
            private readonly DrawingContext _drawingContext;
            private readonly ITextRecord _textRecord;
            private LabelRenderParams _renderParams;
            private LabelPrintParams _printParams;

            public LabelRenderParams RenderParams
            {
                get { return _renderParams; }
            }

            public GetLabelRenderParamsVisitor(DieCutLabelPrintLoop printLoop, DrawingContext drawingContext,
                                               ITextRecord textRecord,
                                               LabelPrintParams printParams)
            {
                _printLoop = printLoop;
                _drawingContext = drawingContext;
                _textRecord = textRecord;
                _printParams = printParams;
            }

            public void VisitDZPrinter(DZPrinter printer)
            {
                LabelWriterPrintLoop();
            }

            public void VisitLabelWriterPrinter(LabelWriterPrinter printer)
            {
                LabelWriterPrintLoop();
            }
            
            [NoCoverage]
            public void VisitTapePrinter(TapePrinter printer)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Takes the printer's first resolution, which throws InvalidOperationException if the
            /// list is empty. Any orientation other than landscape swaps X and Y, so 300 by 600
            /// becomes 600 by 300 in portrait.
            /// </summary>
            private void LabelWriterPrintLoop()
            {
                Resolution resolution;
                if (_printLoop.Label.PaperOrientation == PaperOrientation.Landscape)
                {
                    resolution = _printLoop.Printer.Resolutions.First();
                }
                else
                {
                    resolution = _printLoop.Printer.Resolutions.First();
                    resolution = new Resolution(resolution.Y, resolution.X);
                }

                // Flow direction comes from the print parameters handed in at construction.
                _renderParams = new LabelRenderParams(_drawingContext, true, _textRecord, resolution, _printParams.FlowDirection);
            }
        }
    }
}
