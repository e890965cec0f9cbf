namespace DYMO.CALROREX.Runtime
{
    using System.Collections.Generic;
    using System.Drawing.Printing;

    using DYMO.Common;
    using System.Windows;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// The class contains all parameters for printing.
    /// </summary>
    [NoCoverage]
    public abstract class LabelPrintParams
    {
        /// <summary>
        /// Every field is fixed at construction. The only way to change the print job is
        /// SetPrintJob, which returns a new object.
        /// </summary>
        private readonly IEnumerable<ITextRecord> _textSet;
        private readonly FlowDirection _flowDirection;
        private PrintJob _printJob;
        /// <summary>
        /// Each subclass must override this and pass on all of its own fields, because any field
        /// left out is lost in the copy.
        /// </summary>
        internal abstract LabelPrintParams SetPrintJob(PrintJob printJob);

        /// <summary>
        /// Gets the file path.
        /// </summary>
        /// <value>The file path.</value>
        public string FileName
        {
            get
            {
                return _fileName;
            }
        }

        /// <summary>
        /// Gets the copies.
        /// </summary>
        /// <value>The copies value.</value>
        public int Copies
        {
            get
            {
                return _copies;
            }
        }

        /// <summary>
        /// Gets the text set.
        /// </summary>
        /// <value>The text set.</value>
        public IEnumerable<ITextRecord> TextSet 
        {
            get 
            {
                return _textSet;
            }
        }

        /// <summary>
        /// Gets the job description.
        /// </summary>
        /// <value>The job description.</value>
        public string JobDescription
        {
            get
            {
                return _jobDescription;
            }
        }

        /// <summary>
        /// Gets the flow direction.
        /// </summary>
        /// <value>The flow direction.</value>
        public FlowDirection FlowDirection
        {
            get
            {
                return _flowDirection;
            }
        }
        
        public PrintJob PrintJob
        {
            get
            {
                return _printJob;
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, and both constructors always assign
        /// these fields. The defaults are therefore always overwritten, and a null or zero passed
        /// in is kept as given.
        /// </summary>
        private readonly string _fileName = string.Empty;
        private readonly int _copies = 1;
        private readonly string _jobDescription = string.Empty;
        /// <summary>
        /// This public constructor leaves PrintJob null. Only the internal constructors used by
        /// SetPrintJob bind a job.
        /// </summary>
        public LabelPrintParams(string fileName, int copies, IEnumerable<ITextRecord> textSet, string jobDesctiption,
            FlowDirection flowDirection)
        {
            _fileName = fileName;
            _copies = copies;
            _textSet = textSet;
            _jobDescription = jobDesctiption;
            _flowDirection = flowDirection;
        }

        /// <summary>
        /// This constructor is used by the SetPrintJob overrides to copy every base field and
        /// attach the job.
        /// </summary>
        internal LabelPrintParams(string fileName, int copies, IEnumerable<ITextRecord> textSet, string jobDesctiption,
            FlowDirection flowDirection, PrintJob printJob)
        {
            _fileName = fileName;
            _copies = copies;
            _textSet = textSet;
            _jobDescription = jobDesctiption;
            _flowDirection = flowDirection;
            _printJob = printJob;
        }
    }

    /// <summary>
    /// The class contains all parameters specific for label writer printers.
    /// </summary>
    public class LabelWriterPrintParams : LabelPrintParams
    {
        
        /// <summary>
        /// The None default is always overwritten by both constructors.
        /// </summary>
        private readonly RollSelection _rollSelection = RollSelection.Auto;
        private readonly PrintQuality _printQuality;
        private readonly MediaType _mediaType;

        /// <summary>
        /// Gets the roll selection.
        /// </summary>
        /// <value>The roll selection value.</value>
        public RollSelection RollSelection
        {
            get
            {
                return _rollSelection;
            }
        }

        /// <summary>
        /// Gets the print quality.
        /// </summary>
        /// <value>The print quality value.</value>
        public PrintQuality PrintQuality
        {
            get 
            { 
                return _printQuality; 
            }
        }

        /// <summary>
        /// Gets the media type.
        /// </summary>
        /// <value>The media type value.</value>
        public MediaType MediaType
        {
            get 
            { 
                return _mediaType; 
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LabelWriterPrintParams"/> class.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="copies">The copies.</param>
        /// <param name="textSet">The text set.</param>
        /// <param name="jobDesctiption">The job description.</param>
        /// <param name="flowDirection">The flow direction.</param>
        /// <param name="rollSelection">The roll selection.</param>
        /// <param name="printQuality">The print quality.</param>
        /// <param name="mediaType">The media type.</param>
        public LabelWriterPrintParams(string fileName, int copies, IEnumerable<ITextRecord> textSet, string jobDesctiption,
            FlowDirection flowDirection, RollSelection rollSelection, PrintQuality printQuality, 
            MediaType mediaType = MediaType.Default)
            : base(fileName, copies, textSet, jobDesctiption, flowDirection)
        {
            _rollSelection = rollSelection;
            _printQuality = printQuality;
            _mediaType = mediaType;
        }

        /// <summary>
        /// This constructor is reached only through SetPrintJob, which passes the existing media
        /// type explicitly rather than relying on the None default.
        /// </summary>
        internal LabelWriterPrintParams(string fileName, int copies, IEnumerable<ITextRecord> textSet, string jobDesctiption,
            FlowDirection flowDirection, PrintJob printJob, RollSelection rollSelection, PrintQuality printQuality,
            MediaType mediaType = MediaType.Default)
            : base(fileName, copies, textSet, jobDesctiption, flowDirection, printJob)
        {
            _rollSelection = rollSelection;
            _printQuality = printQuality;
            _mediaType = mediaType;
        }

        /// <summary>
        /// Creates a copy of these print parameters bound to the specified print job.
        /// </summary>
        /// <param name="printJob">The print job.</param>
        internal override LabelPrintParams SetPrintJob(PrintJob printJob)
        {
            // The new object gets the same file, copies, text set, description and flow direction,
            // and the LabelWriter settings, with only the print job replaced. The original stays
            // unchanged.
            LabelWriterPrintParams ret = new LabelWriterPrintParams(
                this.FileName, this.Copies, this.TextSet, this.JobDescription, this.FlowDirection,
                printJob,
                _rollSelection, _printQuality, _mediaType);
            return ret;
        }
    }

    /// <summary>
    /// The class contains all parameters specific for tape printers.
    /// </summary>
    public class TapePrintParams : LabelPrintParams
    {
        
        private readonly TapeAlignment _tapeAlignment;
        private readonly TapeCutMode _tapeCutMode;
        private readonly TapeCasetteColor _tapeCasetteColor;

        /// <summary>
        /// Gets the tape casette color.
        /// </summary>
        /// <value>The tape casette color.</value>
        public TapeCasetteColor TapeCasetteColor
        {
            get 
            { 
                return _tapeCasetteColor; 
            }
        }

        /// <summary>
        /// Gets the tape alignment.
        /// </summary>
        /// <value>The tape alignment.</value>
        public TapeAlignment TapeAlignment
        {
            get 
            { 
                return _tapeAlignment; 
            }
        }

        /// <summary>
        /// Gets the tape cut mode.
        /// </summary>
        /// <value>The tape cut mode.</value>
        public TapeCutMode TapeCutMode
        {
            get 
            { 
                return _tapeCutMode; 
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TapePrintParams"/> class.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="copies">The copies.</param>
        /// <param name="textSet">The text set.</param>
        /// <param name="jobDesctiption">The job description.</param>
        /// <param name="flowDirection">The flow direction.</param>
        /// <param name="tapeAlignment">The tape alignment.</param>
        /// <param name="tapeCutMode">The tape cut mode.</param>
        /// <param name="tapeCasetteColor">The tape casette color.</param>
        public TapePrintParams(string fileName, int copies, IEnumerable<ITextRecord> textSet, string jobDesctiption, FlowDirection flowDirection,
            TapeAlignment tapeAlignment, TapeCutMode tapeCutMode, TapeCasetteColor tapeCasetteColor)
            : base(fileName, copies, textSet, jobDesctiption, flowDirection)
        {
            // The fields are assigned in a different order from the parameter list. Since each
            // field gets its own parameter, the order has no effect.
            _tapeAlignment = tapeAlignment;
            _tapeCasetteColor = tapeCasetteColor;
            _tapeCutMode = tapeCutMode;
        }
        internal TapePrintParams(string fileName, int copies, IEnumerable<ITextRecord> textSet, string jobDesctiption, FlowDirection flowDirection,
            PrintJob printJob, TapeAlignment tapeAlignment, TapeCutMode tapeCutMode, TapeCasetteColor tapeCasetteColor)
            : base(fileName, copies, textSet, jobDesctiption, flowDirection, printJob)
        {
            _tapeAlignment = tapeAlignment;
            _tapeCasetteColor = tapeCasetteColor;
            _tapeCutMode = tapeCutMode;
        }

        /// <summary>
        /// Creates a copy of these print parameters bound to the specified print job.
        /// </summary>
        /// <param name="printJob">The print job.</param>
        internal override LabelPrintParams SetPrintJob(PrintJob printJob)
        {
            // The tape settings are copied as they are and only the job changes. Without this
            // override, a DZPrintParams would lose its extra flags.
            TapePrintParams ret = new TapePrintParams(this.FileName, this.Copies, this.TextSet, this.JobDescription, this.FlowDirection,
                printJob, _tapeAlignment, _tapeCutMode, _tapeCasetteColor);
            return ret;
        }
    }

    /// <summary>
    /// The class contains all parameters specific for dual cassette tape printers.
    /// </summary>
    public class DZPrintParams : TapePrintParams
    {
        
        /// <summary>
        /// These two flags exist only on dual cassette parameters. SetPrintJob here must pass them
        /// on, or they reset in the job-bound copy.
        /// </summary>
        private readonly bool _isLeaderMatchTrailer;
        private readonly bool _isContentMirrored;

        /// <summary>
        /// Initializes a new instance of the <see cref="DZPrintParams"/> class.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="copies">The copies.</param>
        /// <param name="textSet">The text set.</param>
        /// <param name="jobDesctiption">The job description.</param>
        /// <param name="flowDirection">The flow direction.</param>
        /// <param name="tapeAlignment">The tape alignment.</param>
        /// <param name="tapeCutMode">The tape cut mode.</param>
        /// <param name="tapeCasetteColor">The tape casette color.</param>
        /// <param name="isLeaderMatchTrailer">The is leader match trailer.</param>
        /// <param name="isContentMirrored">The is content mirrored.</param>
        public DZPrintParams(string fileName, int copies, IEnumerable<ITextRecord> textSet, string jobDesctiption, FlowDirection flowDirection,
            TapeAlignment tapeAlignment, TapeCutMode tapeCutMode, TapeCasetteColor tapeCasetteColor,
            bool isLeaderMatchTrailer, bool isContentMirrored)   
            : base(fileName, copies, textSet, jobDesctiption, flowDirection,
                tapeAlignment, tapeCutMode, tapeCasetteColor)
        {
            _isLeaderMatchTrailer = isLeaderMatchTrailer;
            _isContentMirrored = isContentMirrored;
        }
        internal DZPrintParams(string fileName, int copies, IEnumerable<ITextRecord> textSet, string jobDesctiption, FlowDirection flowDirection,
            PrintJob printJob,
            TapeAlignment tapeAlignment, TapeCutMode tapeCutMode, TapeCasetteColor tapeCasetteColor,
            bool isLeaderMatchTrailer, bool isContentMirrored)
            : base(fileName, copies, textSet, jobDesctiption, flowDirection, printJob,
                tapeAlignment, tapeCutMode, tapeCasetteColor)
        {
            _isLeaderMatchTrailer = isLeaderMatchTrailer;
            _isContentMirrored = isContentMirrored;
        }


        /// <summary>
        /// Gets a value indicating whether this instance is leader match trailer.
        /// </summary>
        /// <value><c>true</c> if this instance is leader match trailer; otherwise, <c>false</c>.</value>
        public bool IsLeaderMatchTrailer
        {
            get 
            { 
                return _isLeaderMatchTrailer; 
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is content mirrored.
        /// </summary>
        /// <value><c>true</c> if this instance is content mirrored; otherwise, <c>false</c>.</value>
        public bool IsContentMirrored
        {
            get 
            { 
                return _isContentMirrored; 
            }
        }

        /// <summary>
        /// Creates a copy of these print parameters bound to the specified print job.
        /// </summary>
        /// <param name="printJob">The print job.</param>
        internal override LabelPrintParams SetPrintJob(PrintJob printJob)
        {
            // The base getters are used for the tape settings, since those fields are private to
            // TapePrintParams. The result is a DZPrintParams, so callers that check the type still
            // see the dual cassette settings.
            DZPrintParams ret = new DZPrintParams(this.FileName, this.Copies, this.TextSet, this.JobDescription, this.FlowDirection,
                printJob,
                TapeAlignment, TapeCutMode, TapeCasetteColor,
                IsLeaderMatchTrailer, IsContentMirrored);
            return ret;
        }
    }
}
