/*
 * A mutable value type holding a sheet's layout: identity strings, the grid of rows and columns,
 * page and cell sizes, label offsets, overlap, width class and two ready-made display-size
 * strings. Its constructor sets all fifteen fields.
 */
namespace DYMO.CALROREX.Runtime
{
    public struct SheetLabelInfo
    {
        public string SKU;
        public string LabelID;
        public string Name;

        public int Rows;
        public int Columns;

        // all labels placed on the sheet are inside the PageWidth x PageHeight page
        public double PageWidth;
        public double PageHeight;

        // Label offsetX
        public double OffX;

        // Label offsetY
        public double OffY;

        // Label width
        public double CellWidth;
        // Label height
        public double CellHeight;

        public DYMO.Common.ELabelWidth LabelWidth;

        public string DisplaySizeMetric;
        public string DisplaySizeEnglish;
        /// <summary>
        /// SheetConsumable copies this unchanged into its Overlap property.
        /// </summary>
        public double Overlap;


        public SheetLabelInfo(
            string _SKU,
            string _LabelID,
            string _Name,
            int _Rows,
            int _Columns,
            double _PageWidth,
            double _PageHeight,
            double _offX,
            double _offY,
            double _CellWidth,
            double _CellHeight,
            double _Overlap,
            DYMO.Common.ELabelWidth labelWidth,
            string english,
            string metric)
        {
            SKU = _SKU;
            LabelID = _LabelID;
            Name = _Name;
            Rows = _Rows;
            Columns = _Columns;
            PageWidth = _PageWidth;
            PageHeight = _PageHeight;
            OffX = _offX;
            OffY = _offY;
            CellWidth = _CellWidth;
            CellHeight = _CellHeight;
            Overlap = _Overlap;
            LabelWidth = labelWidth; ;

            // The constructor takes the English string before the metric one, the reverse of the
            // field order, so callers must pass them in parameter order.
            DisplaySizeMetric = metric;
            DisplaySizeEnglish = english;
        }
    }
}
