/*
 * Draws two-dimensional barcodes from a boolean matrix indexed [row, column], where true marks a
 * dark cell. Drawing validates the data, derives a square cell size from the size setting and
 * fills the matrix area with the space brush. It then merges each row's consecutive dark cells
 * into runs and draws each run as one rectangle. The matrix is centred vertically in the available
 * area and placed horizontally by alignment. No text parts are produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI.Barcode {
    internal abstract class Base2DBarcode : BaseBarcode {
        /// <summary>
        /// GetLength dimension indexes: 1 counts columns (width) and 0 counts rows (height),
        /// matching the encoding[y, x] access.
        /// </summary>
        private const int WIDTH_DIMENSION = 1;
        private const int HEIGHT_DIMENSION = 0;

        protected abstract bool[,] GetEncoding(string data);

        public Base2DBarcode() {
        }

        protected override async Task DrawBarcode(BarcodeDrawingParameters prms) {
            // Drawing throws on invalid data before encoding, whereas GetDesiredSize does not
            // validate.
            if (Validate(prms.Data) != BarcodeError.None) {
                throw new DYMOBarcodeException("Unable to render barcode. Invalid data");
            }

            var encoding = GetEncoding(prms.Data);

            var baseUnit = GetBaseUnit(prms, encoding);

            // CalculateOffsets derives its own base unit from the same parameters, so it agrees
            // with baseUnit here.
            var offsets = CalculateOffsets(prms, encoding);
            await prms.DrawingContext.DrawSpace(offsets.width, offsets.length, encoding.GetLength(WIDTH_DIMENSION) * baseUnit, encoding.GetLength(HEIGHT_DIMENSION) * baseUnit, prms.SpaceBrush);

            for (var y = 0; y < encoding.GetLength(HEIGHT_DIMENSION); y++) {
                var rowEncoding = new List<int>();
                for (var x = 0; x < encoding.GetLength(WIDTH_DIMENSION); x++) {
                    //If cell contains bar, prolongate it or start new one
                    if (encoding[y, x]) {
                        // Builds signed run lengths per row: cells true, true, false, true give
                        // runs {2, -1, 1}.
                        if (rowEncoding.Count > 0 && rowEncoding.Last() > 0) {
                            rowEncoding[rowEncoding.Count - 1] = rowEncoding.Last() + 1;
                        }
                        else {
                            rowEncoding.Add(1);
                        }
                    }
                    //If cell contains space, prolongate it or start new one
                    else if (rowEncoding.Count > 0 && rowEncoding.Last() < 0) {
                        rowEncoding[rowEncoding.Count - 1] = rowEncoding.Last() - 1;
                    }
                    else { rowEncoding.Add(-1); }
                }
                var offset = 0;
                foreach (var clickCount in rowEncoding) {
                    //Draw current bar when its length is more then zero
                    if (clickCount > 0) {
                        // A run of 2 starting at column 0 with unit 3 draws a 6 by 3 rectangle at
                        // this row's y. Space runs only advance the offset.
                        await prms.DrawingContext.DrawBar(offsets.width + offset * baseUnit, offsets.length + y * baseUnit, clickCount * baseUnit, baseUnit, prms.BarBrush);
                    }
                    offset += Math.Abs(clickCount); //Update offset for next bar
                }
            }
        }

        public override Task<DYMOSize> GetDesiredSize(BarcodeDrawingParameters prms) {
            var encoding = GetEncoding(prms.Data);

            var baseUnit = GetBaseUnit(prms, encoding);

            var width = encoding.GetLength(WIDTH_DIMENSION) * baseUnit;
            var height = encoding.GetLength(HEIGHT_DIMENSION) * baseUnit;
            return Task.FromResult(new DYMOSize(width, height));
        }

        public override Task<IEnumerable<BarcodeTextPart>> GetTextParts(BarcodeDrawingParameters prms) {
            // Returns null rather than an empty sequence, so callers must handle null.
            return Task.FromResult<IEnumerable<BarcodeTextPart>>(null);
        }

        /// <summary>
        /// Cell size in pixels. Unlike the 1D version, it uses no resolution hint, no rounding and
        /// no size coefficient.
        /// </summary>
        private float GetBaseUnit(BarcodeDrawingParameters prms, bool[,] encoding) {
            var res = GetDeviceResolution(prms);
            var minCellUnit = ResolutionHelper.ToPixelFromInches(MinUnitWidthInches, res);
            var maxCellUnit = ResolutionHelper.ToPixelFromInches(MaxUnitWidthInches, res);

            switch (prms.BarcodeSize) {
                case EBarcodeSize.Small:
                    return minCellUnit;
                case EBarcodeSize.SmallMedium:
                    return (minCellUnit + (minCellUnit + maxCellUnit) / 2) / 2;
                case EBarcodeSize.Medium:
                    return (minCellUnit + maxCellUnit) / 2;
                case EBarcodeSize.Large:
                    return maxCellUnit;
                case EBarcodeSize.AutoFit:
                    return CalculateAutoUnit(prms, encoding);
                default:
                    throw new ArgumentException("Unknown barcode size");
            }
        }

        /// <summary>
        /// Picks the largest square cell that fits both directions: 25 columns by 25 rows in a 100
        /// by 50 area gives min(4, 2) = 2.
        /// </summary>
        private float CalculateAutoUnit(BarcodeDrawingParameters prms, bool[,] encoding) {
            var length = encoding.GetLength(WIDTH_DIMENSION);
            var height = encoding.GetLength(HEIGHT_DIMENSION);

            var widthUnit = prms.Size.Width / length;
            var heightUnit = prms.Size.Height / height;

            return Math.Min(widthUnit, heightUnit);
        }

        /// <summary>
        /// The tuple's width field holds the x offset and its length field holds the y offset.
        /// </summary>
        private (float width, float length) CalculateOffsets(BarcodeDrawingParameters prms, bool[,] encoding) {
            var baseUnit = GetBaseUnit(prms, encoding);
            var length = encoding.GetLength(WIDTH_DIMENSION);
            var height = encoding.GetLength(HEIGHT_DIMENSION);

            float xOffset;
            switch (prms.HorizontalAlignment) {
                case EHorizAlignment.Left:
                    xOffset = 0;
                    break;
                case EHorizAlignment.Center:
                    xOffset = prms.Size.Width / 2 - length * baseUnit / 2;
                    break;
                case EHorizAlignment.Right:
                    xOffset = prms.Size.Width - length * baseUnit;
                    break;
                default:
                    throw new ArgumentException("Unknown barcode alignment");
            }

            // Vertical centring: area height 50 and 20 rows at unit 2 give 25 - 20 = 5.
            var yOffset = prms.Size.Height / 2 - height * baseUnit / 2;
            return (xOffset, yOffset);
        }
    }
}
