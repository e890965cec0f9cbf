/*
 * Describes one tape paper for layout: widths and margins from the driver's paper info, plus an
 * aligned leader length. All values are converted to pixels at Printing.ScreenDpi.
 * GetPrintableMargins swaps one end margin for the leader according to alignment and rotates the
 * result for landscape, and both length methods build on its portrait result.
 */
namespace DYMO.CALROREX.Runtime.PrinterSupport 
{
    using System;
    using DYMO.Common;
    using DYMO.Common.PrinterSupport.Interfaces;
    using DYMO.CALROREX.Runtime.PrinterSupport.Interfaces;


    public class TapeInfo : ITapeInfo
    {
        private double _printableWidth;
        private TapeWidth _tapeWidth;
        private double _width;

        private Thickness _margin;
        private double _alignedLeader;

        #region Construction

        public TapeInfo(TapeWidth tapeWidth, IDriverPaperInfo paper, double alignedLeader)
        {
            // The leader uses the same Tools.ToPixels conversion and Printing.ScreenDpi as the
            // paper values, so every margin shares one unit.
            AlignedLeader = Tools.ToPixels(alignedLeader, Printing.ScreenDpi);
            TapeWidth = tapeWidth;
            Initialize(paper);
        }

        #endregion

        #region Initialization

        private void Initialize(IDriverPaperInfo paper)
        {
            PaperName = paper.Name;
            Width = Tools.ToPixels(paper.Width, Printing.ScreenDpi);
            PrintableWidth = Tools.ToPixels(paper.PrintableWidth, Printing.ScreenDpi);
            
			// Init margins.
			double right = Tools.ToPixels(paper.Width - paper.PrintableWidth - paper.OriginX, Printing.ScreenDpi);
			double bottom = Tools.ToPixels(paper.Height - paper.PrintableHeight - paper.OriginY, Printing.ScreenDpi);
			// Left and top are the printable origin; right and bottom are whatever remains after
			// the origin and the printable extent. Example: width 100, printable width 80 and
			// OriginX 5 give a right margin of 15 before conversion.
			_margin = new Thickness(Tools.ToPixels(paper.OriginX, Printing.ScreenDpi),
			                        Tools.ToPixels(paper.OriginY, Printing.ScreenDpi),
			                        right,
			                        bottom);
        }

        #endregion

        #region IPaperInfo impl

        public string PaperName { get; private set; }
        /// <summary>
        /// Name is derived from TapeWidth, so a width with no name in TapeIDUtils gives an empty
        /// Name. PaperName keeps the driver's own paper name.
        /// </summary>
        public string Name { get { return TapeIDUtils.TapeWidthToTapeName(TapeWidth); }}
        public double PrintableWidth { get { return _printableWidth; } private set { _printableWidth = value; } }
        public TapeWidth TapeWidth { get { return _tapeWidth; } private set { _tapeWidth = value; } }
        public double Width { get { return _width; } private set { _width = value; } }

        public double LeftMargin
        {
            get { return _margin.Left; }
        }

        public double TopMargin
        {
            get { return _margin.Top; }
        }

        public double RightMargin
        {
            get { return _margin.Right; }
        }

        public double BottomMargin
        {
            get { return _margin.Bottom; }
        }

        public double AlignedLeader
        {
            get
            {
                return _alignedLeader;
            }
            private set
            {
                _alignedLeader = value;
            }
        }

        #endregion

        
        #region ITapeInfo impl

        public double GetDevModePaperLength(TapeAlignment alignment, double fullLabelLength)
        {
            // Always uses portrait margins, whatever the actual orientation.
            Thickness printableMargins = GetPrintableMargins(PaperOrientation.Portrait, alignment);

            // Takes the magnitude of the end-margin difference, rounded by Convert.ToInt16, which
            // throws OverflowException outside the Int16 range. Example: top 9.4 and bottom 4 give
            // 5, so a label 100 long yields 105.
            var lengthMargins = Math.Abs(Convert.ToInt16(printableMargins.Top - printableMargins.Bottom));
            return fullLabelLength + lengthMargins;
        }

        public double GetPrintableLength(TapeAlignment alignment, double fullLabelLength)
        {
            Thickness printableMargins = GetPrintableMargins(PaperOrientation.Portrait, alignment);
            // Unlike GetDevModePaperLength, this difference is signed and not rounded. Example:
            // Right alignment with top 2 and leader 9 gives 100 + 2 - 9 = 93, where
            // GetDevModePaperLength gives 107.
            return fullLabelLength + printableMargins.Top - printableMargins.Bottom;
        }

        public Thickness GetPrintableMargins(PaperOrientation orientation, TapeAlignment alignment)
        {
            double left = _margin.Left;
            double top = _margin.Top;
            double right = _margin.Right;
            double bottom = _margin.Bottom;

            // Left alignment replaces the top margin with the leader, and Right alignment replaces
            // the bottom. Any other alignment keeps the paper's margins.
            switch (alignment)
            {
                case TapeAlignment.Left:
                    top = AlignedLeader;
                    break;
                case TapeAlignment.Right:
                    bottom = AlignedLeader;
                    break;
            }

            // THIS IS VERY IMPORTANT TO REMEMBER,
            // for single margin aligned, the original margin is reported
            // as Top, even when driver is running in Landscape. That's why we always need by-orientation second margin,
            // i.e. while "Left" margin is "Top" in as reported in paper info - it is ALWAYS considered top due to
            // necessary driver's counter-rotation
            if (orientation == PaperOrientation.Landscape)
            {
                // Rotates the margins: left takes the possibly replaced top, top takes the paper's
                // right, right takes the possibly replaced bottom, and bottom takes the paper's
                // left. Example: margins (1,2,3,4) with leader 9 and Left alignment give
                // (9,3,4,1).
                left = top;
                top = _margin.Right;
                right = bottom;
                bottom = _margin.Left;
            }

            return new Thickness(left, top, right, bottom);
        }

        #endregion
    }
}
