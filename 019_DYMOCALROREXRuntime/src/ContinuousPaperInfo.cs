using System;
using System.Windows;
using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// Continuous roll paper: only the width is fixed, length is open, with blank leader and
    /// trailer areas. All values are checked once at construction and then never change.
    /// </summary>
    [NoCoverage]
    public class ContinuousPaperInfo : IPaperInfo
    {
        #region Constants & Data
        private readonly string _name;
        private readonly double _leader;
        private readonly double _trailer;
        private readonly double _width;
        private readonly double _printableWidth;
        private readonly Point _offset;

        #endregion

        #region IPaperInfo implemenation

        // Name of the paper.
        public string Name
        {
            get { return _name; }
        }

        // Length of the leading blank area in device independent pixels (1/96th of an inch).
        public double Leader
        {
            get { return _leader; }
        }

        // Length of the trailing blank area in device independent pixels (1/96th of an inch).
        public double Trailer
        {
            get { return _trailer; }
        }

        // Width of the paper.
        public double Width
        {
            get { return _width; }
        }

        // Width of the actual printable area, which can be smaller than paper size.
        public double PrintableWidth
        {
            get { return _printableWidth; }
        }

        // The point between the upper left corner of the printing area and
        // the upper left corner of the physical page.
        public Point Offset
        {
            get { return _offset; }
        }

        #endregion

        #region Constructors

        public ContinuousPaperInfo(string name, double leader, double trailer,
                                   double width, double printableWidth, Point offset)
        {
            // Validation runs before any field is set, so an invalid argument throws and no
            // partially built object escapes.
            Validate(leader, trailer, width, printableWidth);
            _leader = leader;
            _name = name;
            _trailer = trailer;
            _width = width;
            _printableWidth = printableWidth;
            _offset = offset;
        }

        /// <summary>
        /// Leader and trailer may be zero but not negative; width and printable width must be
        /// strictly positive, and printable width may equal width but not exceed it. Example: width
        /// 100 with printable width 120 is rejected.
        /// </summary>
        private static void Validate(double leader, double trailer,
                                     double width, double printableWidth)
        {
            if (leader < 0) throw new ArgumentException(Strings.VirtualPaper_InvalidContLeader);
            if (trailer < 0) throw new ArgumentException(Strings.VirtualPaper_InvalidContTrailer);
            if (width <= 0) throw new ArgumentException(Strings.VirtualPaper_InvalidContWidth);
            if (printableWidth <= 0) throw new ArgumentException(Strings.VirtualPaper_InvalidContPrintableWidth);
            // Width is checked last so the message can report both values, which are already known
            // to be positive.
            if (width < printableWidth)
                throw new ArgumentException(String.Format(Strings.VirtualPaper_InvalidContPrintableWidth2, printableWidth, width));
        }

        #endregion
    }
}
