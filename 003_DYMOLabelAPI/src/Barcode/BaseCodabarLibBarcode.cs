/*
 * A Codabar variant that accepts only digits, 13 or 14 long once spaces are removed, and adds a
 * weighted mod-10 check digit only when exactly 13 characters are given. Subclasses choose which
 * positions are doubled. The caption is the data plus that check digit, spanning the barcode's
 * width.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DYMO.LabelAPI.Barcode
{
    internal abstract class BaseCodabarLibBarcode : CodabarBarcode
    {
        public BaseCodabarLibBarcode()
        {
            AddValidationRule(new NumericOnlyValidationRule());
            AddValidationRule(new LibLengthValidationRule(13, 14, s => s.Replace(" ", string.Empty)));
        }

        public override int MaxLength { get { return 14; } }

        protected abstract bool UseIndexForCheckDigit(int index);

        /// <summary>
        /// Digits at chosen indices are doubled and reduced by 9 if above 9, all are summed, and
        /// the check is (10 - sum mod 10) mod 10. For 0000000000001 with even indices doubled, the
        /// 1 at index 12 becomes 2 and the check is 8. With odd indices doubled it stays 1 and the
        /// check is 9.
        /// </summary>
        protected override char? GetCheckDigit(string data)
        {
            if (data.Length != 13)
            {
                return null;
            }

            int sum = 0;

            for (int i = 0; i < data.Length; ++i)
            {
                int n = data[i] - '0';
                if (UseIndexForCheckDigit(i))
                {
                    n *= 2;
                }
                if (n > 9)
                {
                    n -= 9;
                }
                sum += n;
            }
            sum = 10 - (sum % 10);

            if (sum == 10)
            {
                sum = 0;
            }
            return (char)('0' + sum);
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

    }
}
