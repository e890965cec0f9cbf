/*
 * Encodes Codabar data as a flat list of bar widths (positive) and space widths (negative) in
 * units, framed by the A start pattern and the B stop pattern. Only characters in the table pass
 * validation. Subclasses may add a check character through GetCheckDigit, which returns null here.
 * The unit width ranges from 0.010 to 0.020 inches.
 */
using System.Collections.Generic;
using System.Linq;

namespace DYMO.LabelAPI.Barcode
{
    internal class CodabarBarcode : Base1DBarcode
    {
        /// <summary>
        /// This is the table coding the bars and spaces for each character containing widths for (bar, space, bar) units.
        /// Each element in the int[] is the bar width (positive) or the space width (negative) in units.
        /// </summary>
        private readonly Dictionary<char, int[]> _encodingTable = new Dictionary<char, int[]>()
        {
            {'0', new []{1, -1, 1, -1, 1, -2, 2}},
            {'1', new []{1, -1, 1, -1, 2, -2, 1}},
            {'2', new []{1, -1, 1, -2, 1, -1, 2}},
            {'3', new []{2, -2, 1, -1, 1, -1, 1}},
            {'4', new []{1, -1, 2, -1, 1, -2, 1}},
            {'5', new []{2, -1, 1, -1, 1, -2, 1}},
            {'6', new []{1, -2, 1, -1, 1, -1, 2}},
            {'7', new []{1, -2, 1, -1, 2, -1, 1}},
            {'8', new []{1, -2, 2, -1, 1, -1, 1}},
            {'9', new []{2, -1, 1, -2, 1, -1, 1}},
            {'-', new []{1, -1, 1, -2, 2, -1, 1}},
            {'$', new []{1, -1, 2, -2, 1, -1, 1}},
            {':', new []{2, -1, 1, -1, 2, -1, 2}},
            {'/', new []{2, -1, 2, -1, 1, -1, 2}},
            {'.', new []{2, -1, 2, -1, 2, -1, 1}},
            {'+', new []{1, -1, 2, -1, 2, -1, 2}},
            {'A', new []{1, -1, 2, -2, 1, -2, 1}},
            {'B', new []{1, -2, 1, -2, 1, -1, 2}},
            {'C', new []{1, -1, 1, -2, 1, -2, 2}},
            {'D', new []{1, -1, 1, -2, 2, -2, 1}}
        };

        public CodabarBarcode()
        {
            AddValidationRule(new InvalidCharValidationRule(_encodingTable.Keys));
        }

        protected override float MinUnitWidthInches => 0.010f;

        protected override float MaxUnitWidthInches => 0.020f;

        public override int MaxLength => 40;

        /// <summary>
        /// Validation runs first, and any failure throws DYMOBarcodeException. A one-unit space
        /// follows each character, so data 1 gives A, space, 1, space, B: 23 elements.
        /// </summary>
        protected override int[] GetEncoding(string data)
        {
            BarcodeError error = Validate(data);

            if (error != BarcodeError.None)
            {
                throw new DYMOBarcodeException(error);
            }

            List<int> code = new List<int>();

            code.AddRange(_encodingTable['A']);
            code.Add(-1);

            foreach (char chr in data)
            {
                code.AddRange(_encodingTable[chr]);
                code.Add(-1);
            }

            // A null check digit adds nothing; a non-null one is looked up in the table.
            char? checkDigit = GetCheckDigit(data);

            if (checkDigit != null)
            {
                code.AddRange(_encodingTable[(char)checkDigit]);
                code.Add(-1);
            }

            code.AddRange(_encodingTable['B']);

            return code.ToArray();
        }

        /// <summary>
        /// Overridden in subclasses
        /// </summary>
        protected virtual char? GetCheckDigit(string data)
        {
            return null;
        }

    }
}
