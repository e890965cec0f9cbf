/*
 * A Code 39 variant whose data may contain spaces: the length rule and the encoding ignore them,
 * while MaxLength counts the raw string. The caption is the raw data followed by whatever
 * GetCheckDigit yields, spanning the barcode width. Width coefficients are set per barcode size.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DYMO.LabelAPI.Barcode
{
    internal abstract class BaseCode3of9Barcode : Code39Barcode
    {
        public BaseCode3of9Barcode()
        {
            AddValidationRule(new LibLengthValidationRule(13, 14, s => s.Replace(" ", string.Empty)));
        }

        public override int MaxLength => 28;

        protected override int[] GetEncoding(string data)
        {
            // Spaces are stripped only for encoding, so they still appear in the caption.
            return base.GetEncoding(data.Replace(" ", string.Empty));
        }

        public override async Task<IEnumerable<BarcodeTextPart>> GetTextParts(BarcodeDrawingParameters prms)
        {
            var encoding = GetEncoding(prms.Data);
            float baseUnit = await GetBaseUnit(prms, encoding);

            float fontHeightPixels = ResolutionHelper.ToPixelFromPoint(prms.FontInfo.FontSize, GetDeviceResolution(prms));

            float hOffset = await CalculateHorizontalOffset(prms, encoding, baseUnit);
            float vOffset = prms.Size.Height;

            float width = await CalculateBarcodeWidth(prms, encoding, baseUnit);

            return new List<BarcodeTextPart>
                {
                    new BarcodeTextPart(prms.Data + GetCheckDigit(prms.Data).ToString(), hOffset , width)
                };
        }

        /// <summary>
        /// Any size that is not listed gets 1.
        /// </summary>
        protected override float GetSizeAdjustingCoefficient(BarcodeDrawingParameters prms)
        {
            switch (prms.BarcodeSize)
            {
                case EBarcodeSize.Small:
                    return 0.9f;
                case EBarcodeSize.SmallMedium:
                    return 0.9f;
                case EBarcodeSize.Medium:
                    return 0.95f;
                case EBarcodeSize.Large:
                    return 0.9f;
                default:
                    return 1;
            }
        }
    }
}
