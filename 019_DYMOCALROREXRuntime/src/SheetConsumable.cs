/*
 * Exposes the layout of a sheet of labels through the consumable interfaces: SKU, name, the grid
 * of rows and columns, page size, margins, cell size, overlap and width class. The SheetLabelInfo
 * constructor copies every value into private fields once, so the object does not follow later
 * changes to the caller's struct. The three-argument constructor adds the LabelInfo and paper info
 * that the color and size properties need. Properties that depend on the label kind branch on
 * whether LabelInfo is a DieCutLabelInfo and otherwise treat it as continuous. Layout type,
 * consumable type and default orientation are fixed for every instance.
 */
using System.Windows.Media;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// Wrapping SheetLabelInfo in a IConsumable object
    /// </summary>
    public class SheetConsumable : ISheetConsumable, IConsumable
    {
        /// <summary>
        /// Backing fields filled once by the SheetLabelInfo constructor; among their properties,
        /// only LabelID has a setter.
        /// </summary>
        private string SKUPropert;

        private string LabelIDProperty;

        private string NameProperty;

        private int RowsPropert;

        private int ColumnsPropert;

        private double PageWidthPropert;

        private double PageHeightPropert;

        private double OffXPropert;

        private double OffYPropert;

        private double CellWidthPropert;

        private double CellHeightPropert;

        private double OverlapProperty;

        private DYMO.Common.ELabelWidth LabelWidthProperty;

        /// <summary>
        /// Copy of the struct given to the constructor (SheetLabelInfo is a value type), kept for
        /// the display-size strings, which have no field of their own.
        /// </summary>
        private SheetLabelInfo _SheetInfo;

        public string LabelID
        {
            get
            {
                return this.LabelIDProperty;
            }
            set
            {
                this.LabelIDProperty = value;
            }
        }

        public bool IsDieCut
        {
            get
            {
                // True only when LabelInfo is a DieCutLabelInfo; a null LabelInfo, as left by the
                // first two constructors, gives false.
                return LabelInfo is DieCutLabelInfo;
            }
        }

        public string DisplayName
        {
            get
            {
                // Returns the same field as Name.
                return this.NameProperty;
            }
        }

        public DYMO.Common.LabelColors Colors
        {
            get
            {
                // Builds a new LabelColors on each call, foreground first and then background;
                // LabelInfo must be set, or the member access throws NullReferenceException.
                return new DYMO.Common.LabelColors(this.LabelInfo.Foreground, this.LabelInfo.Background);
            }
        }

        public System.Windows.Size Dimensions
        {
            get
            {
                // Die-cut labels return the shape size as reported. Any other label is cast to
                // ContinuousLabelInfo, and its width is converted from dips to twips with the
                // height given as 0. LabelInfo must therefore be one of those two types, which
                // only the three-argument constructor sets.
                if (IsDieCut)
                {
                    DieCutLabelInfo dInfo = LabelInfo as DieCutLabelInfo;
                    return dInfo.GetLabelShapeSize();
                }
                else
                {
                    ContinuousLabelInfo cInfo = LabelInfo as ContinuousLabelInfo;
                    return new System.Windows.Size(
                        DYMO.Common.LengthConverters.DipsToTwips(cInfo.GetWidth()),
                        0);
                }
            }
        }

        public DYMO.Common.ELabelLayoutType LabelLayoutType
        {
            get
            {
                return DYMO.Common.ELabelLayoutType.Sheet;
            }
        }

        /// <summary>
        /// Set only through the three-argument constructor; null otherwise.
        /// </summary>
        public LabelInfo LabelInfo { get; private set; }

        public IPaperInfo InternalPaperInfo { get; private set; }

        public EConsumableType ConsumableType => EConsumableType.Sheet;

        /// <summary>
        /// Gets the size string based on given measure units of this Label
        /// </summary>
        public string GetDisplaySize(DYMO.Common.MeasureUnits unit)
        {
            // Only MeasureUnits.English picks the English string, and any other unit gets the
            // metric one. Both come from the stored SheetLabelInfo, which the default constructor
            // leaves with null strings.
            if (unit == DYMO.Common.MeasureUnits.English)
            {
                return _SheetInfo.DisplaySizeEnglish;
            }
            else
            {
                return _SheetInfo.DisplaySizeMetric;
            }
        }

        /// <summary>
        /// SKU
        /// </summary>
        public string SKU
        {
            get
            {
                return this.SKUPropert;
            }
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get
            {
                return this.NameProperty;
            }
        }
        /// <summary>
        /// Rows
        /// </summary>
        public int Rows
        {
            get
            {
                return this.RowsPropert;
            }
        }
        /// <summary>
        /// Columns
        /// </summary>
        public int Columns
        {
            get
            {
                return this.ColumnsPropert;
            }
        }

        /// <summary>
        /// Page width
        /// </summary>
        public double PageWidth
        {
            get
            {
                return this.PageWidthPropert;
            }
        }

        /// <summary>
        /// Page height
        /// </summary>
        public double PageHeight
        {
            get
            {
                return this.PageHeightPropert;
            }
        }

        /// <summary>
        /// Margin left
        /// </summary>
        public double OffX
        {
            get
            {
                return this.OffXPropert;
            }
        }

        /// <summary>
        /// Margin top
        /// </summary>
        public double OffY
        {
            get
            {
                return this.OffYPropert;
            }
        }

        /// <summary>
        /// Cell width
        /// </summary>
        public double CellWidth
        {
            get
            {
                return this.CellWidthPropert;
            }
        }

        /// <summary>
        /// Cell height
        /// </summary>
        public double CellHeight
        {
            get
            {
                return this.CellHeightPropert;
            }
        }

        public double Overlap
        {
            get
            {
                return OverlapProperty;
            }
        }

        public DYMO.Common.ELabelWidth LabelWidth
        {
            get
            {
                return LabelWidthProperty;
            }
        }

        /// <summary>
        /// Get the tape width of this label in twips. A little tricky, for die cut labels, it is really the label width
        /// </summary>
        public double TapeWidth
        {
            get
            {
                // For die-cut labels, the width is the shape width as returned. For continuous
                // labels, it comes from InternalPaperInfo, which must be a ContinuousPaperInfo,
                // converted with ToTwips at Consts.DipsPerInch.
                if (IsDieCut)
                {
                    DieCutLabelInfo dInfo = LabelInfo as DieCutLabelInfo;
                    return dInfo.GetLabelShapeSize().Width;
                }
                else
                {
                    ContinuousPaperInfo cPaperInfo = this.InternalPaperInfo as ContinuousPaperInfo;
                    return Utils.ToTwips(cPaperInfo.Width, Consts.DipsPerInch);
                }
            }
        }

        /// <summary>
        /// Get the highlight edge brush
        /// </summary>
        public Brush HighlightBrush
        {
            get
            {
                // A new brush is parsed from the hex string on every read, so each caller gets a
                // distinct instance.
                return new SolidColorBrush((Color)ColorConverter.ConvertFromString("#009AFF"));
            }
        }

        public Brush WarningLineBrush
        {
            get
            {
                return new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
            }
        }


        /// <summary>
        /// Default constructor
        /// </summary>
        public SheetConsumable()
        {
        }

        /// <summary>
        /// Constructor with label info parameter
        /// </summary>
        /// <param name="sinf">The sheet label information</param>
        public SheetConsumable(SheetLabelInfo sinf)
        {
            // The whole struct is kept for GetDisplaySize; the lines that follow copy only the
            // members that have their own properties.
            _SheetInfo = sinf;
            this.SKUPropert = sinf.SKU;
            this.LabelIDProperty = sinf.LabelID;
            this.NameProperty = sinf.Name;
            this.RowsPropert = sinf.Rows;
            this.ColumnsPropert = sinf.Columns;
            this.PageWidthPropert = sinf.PageWidth;
            this.PageHeightPropert = sinf.PageHeight;
            this.OffXPropert = sinf.OffX;
            this.OffYPropert = sinf.OffY;
            this.CellWidthPropert = sinf.CellWidth;
            this.CellHeightPropert = sinf.CellHeight;
            this.OverlapProperty = sinf.Overlap;
            this.LabelWidthProperty = sinf.LabelWidth;
        }

        /// <summary>
        /// Runs the SheetLabelInfo constructor first, then attaches the label and paper info read
        /// by IsDieCut, Colors, Dimensions and TapeWidth.
        /// </summary>
        public SheetConsumable(SheetLabelInfo sinf, LabelInfo lblInfo, IPaperInfo pInfo)
            : this(sinf)
        {
            LabelInfo = lblInfo;
            InternalPaperInfo = pInfo;
        }

        /// <summary>
        /// Fixed at landscape for every sheet.
        /// </summary>
        public DYMO.Common.PaperOrientation DefaultOrientation => DYMO.Common.PaperOrientation.Landscape;
    }
}
