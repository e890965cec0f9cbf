/*
 * Lays out and draws one-dimensional barcodes from an encoding of signed module counts: a positive
 * entry is a bar and a negative entry a space of that many base units. Each public entry point
 * (text parts, drawing, desired size) re-encodes the data, derives a base unit from the size
 * setting, then computes width and offset from those two values. Subclasses supply GetEncoding and
 * may override the width, offset, auto-unit and coefficient hooks. Drawing fills the whole barcode
 * area with the space brush first, then paints only the bars on top.
 */
using DYMO.LabelAPI.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DYMO.LabelAPI.Barcode {
    internal abstract class Base1DBarcode : BaseBarcode {
        /// <summary>
        /// Named module widths for encodings: B constants are bars and S constants are spaces, and
        /// the sign tells DrawBarcode which of the two to paint.
        /// </summary>
        protected const int B4 = 4; protected const int B3 = 3; protected const int B2 = 2; protected const int B1 = 1;
        protected const int S1 = -1; protected const int S2 = -2; protected const int S3 = -3; protected const int S4 = -4;

        protected abstract int[] GetEncoding(string data);

        public Base1DBarcode() {
            // Every 1D barcode gets this rule; subclasses add further rules through
            // AddValidationRule.
            AddValidationRule(new HighCharValidationRule());
        }

        public override async Task<IEnumerable<BarcodeTextPart>> GetTextParts(BarcodeDrawingParameters prms) {
            var encoding = GetEncoding(prms.Data);
            var baseUnit = await GetBaseUnit(prms, encoding);
            var fontHeightPixels = ResolutionHelper.ToPixelFromPoint(prms.FontInfo.FontSize, GetDeviceResolution(prms));
            var hOffset = await CalculateHorizontalOffset(prms, encoding, baseUnit);

            var barcodeWidth = await CalculateBarcodeWidth(prms, encoding, baseUnit);

            // One text part covers the whole barcode: it starts at the alignment offset and is as
            // wide as the bars. Unlike DrawBarcode, it does not add GetAdditionalHorizontalOffset.
            return new List<BarcodeTextPart>() { new BarcodeTextPart(prms.Data, hOffset, barcodeWidth) };
        }

        protected override async Task DrawBarcode(BarcodeDrawingParameters prms) {
            var encoding = GetEncoding(prms.Data);
            var baseUnit = await GetBaseUnit(prms, encoding);
            var xOffset = await CalculateHorizontalOffset(prms, encoding, baseUnit);

            // check if additional offset exist (for Pre\Post object case)
            xOffset += await GetAdditionalHorizontalOffset(prms, encoding, baseUnit);

            // draw background space without bars
            await prms.DrawingContext.DrawSpace(xOffset, 0, await CalculateBarcodeWidth(prms, encoding, baseUnit), prms.Size.Height, prms.SpaceBrush);
            // draw bars over background
            foreach (var clickCount in encoding) {
                // A space entry of -3 with base unit 2 moves xOffset 6 pixels without drawing,
                // because the background is already painted as space.
                var barWidth = Math.Abs(clickCount) * baseUnit;
                if (clickCount > 0) {
                    await prms.DrawingContext.DrawBar(xOffset, 0, barWidth, prms.Size.Height, prms.BarBrush);
                }
                else if (clickCount == 0) {
                    // A zero entry has no width and no sign, so the whole draw is aborted.
                    throw new DYMOBarcodeException("Invalid encoding.");
                }
                xOffset += barWidth;
            }
        }

        public override async Task<DYMOSize> GetDesiredSize(BarcodeDrawingParameters prms) {
            var encoding = GetEncoding(prms.Data);
            var baseUnit = await GetBaseUnit(prms, encoding);
            return new DYMOSize(await CalculateBarcodeWidth(prms, encoding, baseUnit), prms.Size.Height);
        }

        protected virtual Task<float> CalculateBarcodeWidth(BarcodeDrawingParameters prms, int[] encoding, float baseUnit) {
            // Width is the sum of absolute entries times the unit: encoding {2,-1,3} with unit 2
            // gives (2+1+3)*2 = 12.
            return Task.FromResult(encoding.Aggregate(0, (total, next) => total + Math.Abs(next)) * baseUnit);
        }

        protected virtual async Task<float> CalculateHorizontalOffset(BarcodeDrawingParameters prms, int[] encoding, float baseUnit) {
            // AutoFit sizes the bars to fill the full width, so no alignment offset applies.
            if (prms.BarcodeSize == EBarcodeSize.AutoFit) {
                return 0;
            }

            var barcodeWidth = await CalculateBarcodeWidth(prms, encoding, baseUnit);

            switch (prms.HorizontalAlignment) {
                case EHorizAlignment.Left:
                    return 0;
                case EHorizAlignment.Center:
                    // Floor keeps the start on a whole pixel: area 101 and barcode 50 give
                    // floor(25.5) = 25. A barcode wider than the area gives a negative offset.
                    return (float)Math.Floor((prms.Size.Width - barcodeWidth) / 2);
                case EHorizAlignment.Right:
                    return (float)Math.Floor(prms.Size.Width - barcodeWidth);
                default:
                    throw new ArgumentException("Unknown barcode alignment");
            }
        }

        /// <summary>
        /// Method giving ability to make additional shift for barcode drawing.
        /// It is used with Pre\Post object cases or tightly bounded barcodes (Auto size).
        /// </summary>
        protected virtual Task<float> GetAdditionalHorizontalOffset(BarcodeDrawingParameters prms, int[] encoding, float baseUnit) {
            return Task.FromResult(0f);
        }

        protected async Task<float> GetBaseUnit(BarcodeDrawingParameters prms, int[] encoding) {
            if (prms.BarcodeSize == EBarcodeSize.AutoFit) {
                return await CalculateAutoUnit(prms, encoding);
            }
            float result;
            switch (prms.BarcodeSize) {
                case EBarcodeSize.Small:
                    result = MinUnitWidthInches;
                    break;
                case EBarcodeSize.SmallMedium:
                    // SmallMedium is the midpoint of Small and Medium: with min 10 and max 20 it
                    // is (10 + 15) / 2 = 12.5.
                    result = (MinUnitWidthInches + (MinUnitWidthInches + MaxUnitWidthInches) / 2) / 2;
                    break;
                case EBarcodeSize.Medium:
                    result = (MinUnitWidthInches + MaxUnitWidthInches) / 2;
                    break;
                case EBarcodeSize.Large:
                    result = MaxUnitWidthInches;
                    break;
                default:
                    throw new ArgumentException("Unknown barcode size");
            }
            // A resolution hint, when present, replaces the device resolution for this
            // computation.
            var res = prms.ResolutionHint ?? GetDeviceResolution(prms);
            // Subclasses can scale the unit through the coefficient only at 300 DPI or more.
            if (prms.BarcodeSize != EBarcodeSize.AutoFit && res.DPI >= 300) {
                result *= GetSizeAdjustingCoefficient(prms);
            }
            // Converts the unit from inches to pixels at the chosen resolution, then divides by
            // that resolution's Scale.
            result = ResolutionHelper.ToPixelFromInches(result, res) / res.Scale;

            // Search for nearest integer value
            result = (float)Math.Round(result);

            // On a screen context the rounded unit is multiplied by the device DPI over the DPI
            // used above.
            if (prms.IsScreenDC) {
                var r = GetDeviceResolution(prms);
                result *= r.DPI / res.DPI;
            }
            return result;
        }

        protected virtual async Task<float> CalculateAutoUnit(BarcodeDrawingParameters prms, int[] encoding) {
            // Measuring at unit 1 gives the module count; dividing the width by it makes the bars
            // fill the area, so 100 modules on width 250 give 2.5.
            var baseWidth = await CalculateBarcodeWidth(prms, encoding, baseUnit: 1);
            return prms.Size.Width / baseWidth;
        }

        protected virtual float GetSizeAdjustingCoefficient(BarcodeDrawingParameters prms) {
            return 1f;
        }
    }
}
