/*
 * Builds and draws a numeric code made only of full-height and half-height bars on an equal pitch.
 * GetEncoding turns the digits into a flat list of unit values framed by the 'S' bar, with a
 * mod-10 check digit before the closing frame. DrawBarcode walks that list one unit at a time. The
 * width is the unit count times the base unit, and the unit width is fixed at 0.046 inches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DYMO.LabelAPI.Barcode
{
    internal abstract class BasePostnetBarcode : Base1DBarcode
    {
        /// <summary>
        /// A 2 is a full-height bar and a 1 is a half-height bar. Each digit has five bars, and 'S'
        /// is the single full bar that opens and closes the symbol.
        /// </summary>
        private readonly Dictionary<char, int[]> _encodingTable = new Dictionary<char, int[]>()
        {
            {'0', new []{2, 2, 1, 1, 1}},
            {'1', new []{1, 1, 1, 2, 2}},
            {'2', new []{1, 1, 2, 1, 2}},
            {'3', new []{1, 1, 2, 2, 1}},
            {'4', new []{1, 2, 1, 1, 2}},
            {'5', new []{1, 2, 1, 2, 1}},
            {'6', new []{1, 2, 2, 1, 1}},
            {'7', new []{2, 1, 1, 1, 2}},
            {'8', new []{2, 1, 1, 2, 1}},
            {'9', new []{2, 1, 2, 1, 1}},
            {'S', new []{2}}
        };

        public BasePostnetBarcode()
        {
            AddValidationRule(new NumericOnlyValidationRule());
        }

        protected virtual Dictionary<char, int[]> EncodingTable => _encodingTable;

        protected virtual char? GetCheckDigit(string data)
        {
            int sum = data.Sum(c => int.Parse(c.ToString()));

            // A digit sum of 15, as for 12345, gives (10 - 5) % 10 = 5. A sum ending in 0 gives 0
            // rather than 10. int.Parse throws on a non-digit.
            return ((10 - sum % 10) % 10).ToString()[0];
        }

        protected override float MinUnitWidthInches => 0.046f;

        protected override float MaxUnitWidthInches => 0.046f;

        public override int MaxLength => 11;

        /// <summary>
        /// A -1 after each bar marks one unit of gap. For data 1 the list is frame, gap, ten values
        /// for 1, ten for the check digit 9, then the closing frame: 23 units in all.
        /// </summary>
        protected override int[] GetEncoding(string data)
        {
            BarcodeError error = Validate(data);

            if (error != BarcodeError.None)
            {
                throw new DYMOBarcodeException(error);
            }

            List<int> encoding = new List<int>();

            encoding.AddRange(EncodingTable['S']);
            encoding.Add(-1);

            foreach (char chr in data)
            {
                foreach (int value in EncodingTable[chr])
                {
                    encoding.Add(value);
                    encoding.Add(-1);
                }
            }

            char? checkDigit = GetCheckDigit(data);

            if (checkDigit != null)
            {
                foreach (int value in EncodingTable[(char)checkDigit])
                {
                    encoding.Add(value);
                    encoding.Add(-1);
                }
            }

            encoding.AddRange(EncodingTable['S']);

            return encoding.ToArray();
        }

        /// <summary>
        /// Every entry, whether gap or bar, is one base unit wide.
        /// </summary>
        protected override Task<float> CalculateBarcodeWidth(BarcodeDrawingParameters prms, int[] encoding, float baseUnit)
        {
            return Task.FromResult(encoding.Length * baseUnit);
        }

        protected override async Task DrawBarcode(BarcodeDrawingParameters prms)
        {
            if (Validate(prms.Data) != BarcodeError.None)
            {
                throw new DYMOBarcodeException("Unable to render barcode. Invalid data");
            }

            int[] encoding = GetEncoding(prms.Data);
            float baseUnit = await GetBaseUnit(prms, encoding);
                        

            float xOffset = await CalculateHorizontalOffset(prms, encoding, baseUnit);

            // The whole barcode area is filled with the space brush first, so gap units simply
            // leave it showing.
            await prms.DrawingContext.DrawSpace(
                xOffset, 
                0, 
                await CalculateBarcodeWidth(prms, encoding, baseUnit), 
                prms.Size.Height, 
                prms.SpaceBrush);

            foreach (int unitWidth in encoding)
            {
                if (unitWidth == 2)
                {
                    await prms.DrawingContext.DrawBar(xOffset, 0, baseUnit, prms.Size.Height, prms.BarBrush);
                }
                else if (unitWidth == 1)
                {
                    // Half bars sit on the lower half, from Height/2 to the bottom.
                    await prms.DrawingContext.DrawBar(xOffset, prms.Size.Height / 2, baseUnit,
                        prms.Size.Height / 2, prms.BarBrush);
                }
                else if (unitWidth == 0)
                {
                    throw new DYMOBarcodeException("Invalid encoding.");
                }

                xOffset += baseUnit;
            }
        }
    }
}
