using System.Collections.Generic;
using System.Linq;
using DYMO.LabelAPI.Barcode.ValidationRules;

namespace DYMO.LabelAPI.Barcode
{
	/// <summary>
	/// Provides functionality to draw 2 of 5 code barcode (Interleaved 2 of 5).
	/// </summary>
	internal class Code2of5Barcode : Base1DBarcode
	{
		/// <summary>
		/// Each digit is five widths, 1 narrow and 2 wide; the same pattern serves as bars for one
		/// digit and as spaces for its partner.
		/// </summary>
		protected readonly Dictionary<char, int[]> _encodingTable = new Dictionary<char, int[]>
				{
					{'0', new[]{1, 1, 2, 2, 1}},
					{'1', new[]{2, 1, 1, 1, 2}},
					{'2', new[]{1, 2, 1, 1, 2}},
					{'3', new[]{2, 2, 1, 1, 1}},
					{'4', new[]{1, 1, 2, 1, 2}},
					{'5', new[]{2, 1, 2, 1, 1}},
					{'6', new[]{1, 2, 2, 1, 1}},
					{'7', new[]{1, 1, 1, 2, 2}},
					{'8', new[]{2, 1, 1, 2, 1}},
					{'9', new[]{1, 2, 1, 2, 1}},
				};

		/// <summary>
		/// Initializes new instance of the Code2of5Barcode class.
		/// </summary>
		public Code2of5Barcode()
		{
			// Digits only, since every character must be a key of the encoding table.
			AddValidationRule(new NumericOnlyValidationRule());
			// Digits are encoded in pairs, so an odd length would make GetEncoding read past the
			// end of the string.
			AddValidationRule(new EvenLengthValidationRule());
		}

		/// <summary>
		/// Calculates the check digit of the barcode.
		/// </summary>
		/// <param name="data">Data to be encoded.</param>
		/// <returns>Check digit or null if check digit is not needed.</returns>
		protected virtual char? GetCheckDigit(string data)
		{
			return null;
		}

		protected override float MinUnitWidthInches => 0.0125f;

		protected override float MaxUnitWidthInches => 0.025f;

		public override int MaxLength => 40;

		protected override int[] GetEncoding(string data)
		{
			BarcodeError validationRes = Validate(data);
			if (validationRes != BarcodeError.None)
			{
				throw new DYMOBarcodeException(validationRes);
			}

			List<int> encoding = new List<int>();
			// Start pattern: narrow bar, narrow space, narrow bar, narrow space. Negative values
			// are spaces.
			encoding.AddRange(new List<int> { 1, -1, 1, -1 });
			// Step by two, because each pass interleaves one pair: the first digit becomes bars
			// and the second becomes spaces.
			for (int i = 0; i < data.Length; i += 2)
			{
				char c1 = data[i];
				char c2 = data[i + 1];
				for (int j = 0; j < 5; j++)
				{
					encoding.Add(_encodingTable[c1][j]);
					// Negated so the second digit's widths are drawn as spaces between the first
					// digit's bars.
					encoding.Add(_encodingTable[c2][j] * -1);
				}
			}
			// Stop pattern: wide bar, narrow space, narrow bar.
			encoding.AddRange(new List<int> { 2, -1, 1 });
			return encoding.ToArray();
		}

		/// <summary>
		/// Scales the unit width by the chosen size; any other size, such as AutoFit, gets 1.
		/// </summary>
		protected override float GetSizeAdjustingCoefficient(BarcodeDrawingParameters prms)
		{
			switch (prms.BarcodeSize)
			{
				case EBarcodeSize.Small:
					return 0.7f;
				case EBarcodeSize.SmallMedium:
					return 0.7f;
				case EBarcodeSize.Medium:
					return 0.78f;
				case EBarcodeSize.Large:
					return 0.75f;
			}
			return 1;
		}
	}
}
