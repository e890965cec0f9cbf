/*
 * A shared base for the Code 128 encoders that holds the width pattern of every symbol value, the
 * unit-width range, the length limit and the default size coefficients. Subclasses emit symbol
 * values in this order: a start code, the data values, a check value computed mod 103, and 106 as
 * the stop. They look up each value in EncodingTable to build the flat width list that GetEncoding
 * returns.
 */
namespace DYMO.LabelAPI.Barcode
{
    internal abstract class Code128Barcode : Base1DBarcode
    {
        /// <summary>
        /// Holds 107 patterns indexed by symbol value from 0 to 106, with positive bar widths and
        /// negative space widths in units. Values 0 to 105 have six alternating elements, and the
        /// stop pattern at 106 has seven, totalling 13 units. Indices 103, 104 and 105 are the
        /// start codes the subclasses use for sets A, B and C. The encoders emit 99, 100 and 101 to
        /// switch to sets C, B and A, and 102 as the EAN marker. The expression body builds a new
        /// array on every access.
        /// </summary>
        protected int[][] EncodingTable => new int[][]
        {
            new []{2, -1, 2, -2, 2, -2},
            new []{2, -2, 2, -1, 2, -2},
            new []{2, -2, 2, -2, 2, -1},
            new []{1, -2, 1, -2, 2, -3},
            new []{1, -2, 1, -3, 2, -2},
            new []{1, -3, 1, -2, 2, -2},
            new []{1, -2, 2, -2, 1, -3},
            new []{1, -2, 2, -3, 1, -2},
            new []{1, -3, 2, -2, 1, -2},
            new []{2, -2, 1, -2, 1, -3},
            new []{2, -2, 1, -3, 1, -2},
            new []{2, -3, 1, -2, 1, -2},
            new []{1, -1, 2, -2, 3, -2},
            new []{1, -2, 2, -1, 3, -2},
            new []{1, -2, 2, -2, 3, -1},
            new []{1, -1, 3, -2, 2, -2},
            new []{1, -2, 3, -1, 2, -2},
            new []{1, -2, 3, -2, 2, -1},
            new []{2, -2, 3, -2, 1, -1},
            new []{2, -2, 1, -1, 3, -2},
            new []{2, -2, 1, -2, 3, -1},
            new []{2, -1, 3, -2, 1, -2},
            new []{2, -2, 3, -1, 1, -2},
            new []{3, -1, 2, -1, 3, -1},
            new []{3, -1, 1, -2, 2, -2},
            new []{3, -2, 1, -1, 2, -2},
            new []{3, -2, 1, -2, 2, -1},
            new []{3, -1, 2, -2, 1, -2},
            new []{3, -2, 2, -1, 1, -2},
            new []{3, -2, 2, -2, 1, -1},
            new []{2, -1, 2, -1, 2, -3},
            new []{2, -1, 2, -3, 2, -1},
            new []{2, -3, 2, -1, 2, -1},
            new []{1, -1, 1, -3, 2, -3},
            new []{1, -3, 1, -1, 2, -3},
            new []{1, -3, 1, -3, 2, -1},
            new []{1, -1, 2, -3, 1, -3},
            new []{1, -3, 2, -1, 1, -3},
            new []{1, -3, 2, -3, 1, -1},
            new []{2, -1, 1, -3, 1, -3},
            new []{2, -3, 1, -1, 1, -3},
            new []{2, -3, 1, -3, 1, -1},
            new []{1, -1, 2, -1, 3, -3},
            new []{1, -1, 2, -3, 3, -1},
            new []{1, -3, 2, -1, 3, -1},
            new []{1, -1, 3, -1, 2, -3},
            new []{1, -1, 3, -3, 2, -1},
            new []{1, -3, 3, -1, 2, -1},
            new []{3, -1, 3, -1, 2, -1},
            new []{2, -1, 1, -3, 3, -1},
            new []{2, -3, 1, -1, 3, -1},
            new []{2, -1, 3, -1, 1, -3},
            new []{2, -1, 3, -3, 1, -1},
            new []{2, -1, 3, -1, 3, -1},
            new []{3, -1, 1, -1, 2, -3},
            new []{3, -1, 1, -3, 2, -1},
            new []{3, -3, 1, -1, 2, -1},
            new []{3, -1, 2, -1, 1, -3},
            new []{3, -1, 2, -3, 1, -1},
            new []{3, -3, 2, -1, 1, -1},
            new []{3, -1, 4, -1, 1, -1},
            new []{2, -2, 1, -4, 1, -1},
            new []{4, -3, 1, -1, 1, -1},
            new []{1, -1, 1, -2, 2, -4},
            new []{1, -1, 1, -4, 2, -2},
            new []{1, -2, 1, -1, 2, -4},
            new []{1, -2, 1, -4, 2, -1},
            new []{1, -4, 1, -1, 2, -2},
            new []{1, -4, 1, -2, 2, -1},
            new []{1, -1, 2, -2, 1, -4},
            new []{1, -1, 2, -4, 1, -2},
            new []{1, -2, 2, -1, 1, -4},
            new []{1, -2, 2, -4, 1, -1},
            new []{1, -4, 2, -1, 1, -2},
            new []{1, -4, 2, -2, 1, -1},
            new []{2, -4, 1, -2, 1, -1},
            new []{2, -2, 1, -1, 1, -4},
            new []{4, -1, 3, -1, 1, -1},
            new []{2, -4, 1, -1, 1, -2},
            new []{1, -3, 4, -1, 1, -1},
            new []{1, -1, 1, -2, 4, -2},
            new []{1, -2, 1, -1, 4, -2},
            new []{1, -2, 1, -2, 4, -1},
            new []{1, -1, 4, -2, 1, -2},
            new []{1, -2, 4, -1, 1, -2},
            new []{1, -2, 4, -2, 1, -1},
            new []{4, -1, 1, -2, 1, -2},
            new []{4, -2, 1, -1, 1, -2},
            new []{4, -2, 1, -2, 1, -1},
            new []{2, -1, 2, -1, 4, -1},
            new []{2, -1, 4, -1, 2, -1},
            new []{4, -1, 2, -1, 2, -1},
            new []{1, -1, 1, -1, 4, -3},
            new []{1, -1, 1, -3, 4, -1},
            new []{1, -3, 1, -1, 4, -1},
            new []{1, -1, 4, -1, 1, -3},
            new []{1, -1, 4, -3, 1, -1},
            new []{4, -1, 1, -1, 1, -3},
            new []{4, -1, 1, -3, 1, -1},
            new []{1, -1, 3, -1, 4, -1},
            new []{1, -1, 4, -1, 3, -1},
            new []{3, -1, 1, -1, 4, -1},
            new []{4, -1, 1, -1, 3, -1},
            new []{2, -1, 1, -4, 1, -2},
            new []{2, -1, 1, -2, 1, -4},
            new []{2, -1, 1, -2, 3, -2},
            new []{2, -3, 3, -1, 1, -1, 2}
        };

        public Code128Barcode()
        {

        }

        /// <summary>
        /// The unit width is kept between 0.015 and 0.025 inches.
        /// </summary>
        protected override float MinUnitWidthInches => 0.015f;

        protected override float MaxUnitWidthInches => 0.025f;

        /// <summary>
        /// Set C overrides this limit with 60 digits.
        /// </summary>
        public override int MaxLength => 40;

        /// <summary>
        /// Default coefficients per barcode size; any unlisted size gets 1.
        /// </summary>
        protected override float GetSizeAdjustingCoefficient(BarcodeDrawingParameters prms)
        {
            switch (prms.BarcodeSize)
            {
                case EBarcodeSize.Small:
                    return 0.75f;
                case EBarcodeSize.SmallMedium:
                    return 0.75f;
                case EBarcodeSize.Medium:
                    return 0.9f;
                case EBarcodeSize.Large:
                    return 0.8f;
                default:
                    return 1;
            }
        }
    }
}
