using System.Collections.Generic;
using System.Linq;
using DYMO.LabelAPI.Barcode.ValidationRules;

namespace DYMO.LabelAPI.Barcode
{
	/// <summary>
	/// Provides functionality to draw Code 39 barcode.
	/// </summary>
	internal class Code39Barcode : Base1DBarcode
	{
		// bar, space, bar, space, bar, space, bar, space, bar
		// 1 is narrow, 2 is wide, value is negative for spaces
		protected readonly Dictionary<char, int[]> _encodingTable = new Dictionary<char, int[]>
				{
					{'0', new[]{1, -1, 1, -2, 2, -1, 2, -1, 1}},
					{'1', new[]{2, -1, 1, -2, 1, -1, 1, -1, 2}},
					{'2', new[]{1, -1, 2, -2, 1, -1, 1, -1, 2}},
					{'3', new[]{2, -1, 2, -2, 1, -1, 1, -1, 1}},
					{'4', new[]{1, -1, 1, -2, 2, -1, 1, -1, 2}},
					{'5', new[]{2, -1, 1, -2, 2, -1, 1, -1, 1}},
					{'6', new[]{1, -1, 2, -2, 2, -1, 1, -1, 1}},
					{'7', new[]{1, -1, 1, -2, 1, -1, 2, -1, 2}},
					{'8', new[]{2, -1, 1, -2, 1, -1, 2, -1, 1}},
					{'9', new[]{1, -1, 2, -2, 1, -1, 2, -1, 1}},
					{'A', new[]{2, -1, 1, -1, 1, -2, 1, -1, 2}},
					{'B', new[]{1, -1, 2, -1, 1, -2, 1, -1, 2}},
					{'C', new[]{2, -1, 2, -1, 1, -2, 1, -1, 1}},
					{'D', new[]{1, -1, 1, -1, 2, -2, 1, -1, 2}},
					{'E', new[]{2, -1, 1, -1, 2, -2, 1, -1, 1}},
					{'F', new[]{1, -1, 2, -1, 2, -2, 1, -1, 1}},
					{'G', new[]{1, -1, 1, -1, 1, -2, 2, -1, 2}},
					{'H', new[]{2, -1, 1, -1, 1, -2, 2, -1, 1}},
					{'I', new[]{1, -1, 2, -1, 1, -2, 2, -1, 1}},
					{'J', new[]{1, -1, 1, -1, 2, -2, 2, -1, 1}},
					{'K', new[]{2, -1, 1, -1, 1, -1, 1, -2, 2}},
					{'L', new[]{1, -1, 2, -1, 1, -1, 1, -2, 2}},
					{'M', new[]{2, -1, 2, -1, 1, -1, 1, -2, 1}},
					{'N', new[]{1, -1, 1, -1, 2, -1, 1, -2, 2}},
					{'O', new[]{2, -1, 1, -1, 2, -1, 1, -2, 1}},
					{'P', new[]{1, -1, 2, -1, 2, -1, 1, -2, 1}},
					{'Q', new[]{1, -1, 1, -1, 1, -1, 2, -2, 2}},
					{'R', new[]{2, -1, 1, -1, 1, -1, 2, -2, 1}},
					{'S', new[]{1, -1, 2, -1, 1, -1, 2, -2, 1}},
					{'T', new[]{1, -1, 1, -1, 2, -1, 2, -2, 1}},
					{'U', new[]{2, -2, 1, -1, 1, -1, 1, -1, 2}},
					{'V', new[]{1, -2, 2, -1, 1, -1, 1, -1, 2}},
					{'W', new[]{2, -2, 2, -1, 1, -1, 1, -1, 1}},
					{'X', new[]{1, -2, 1, -1, 2, -1, 1, -1, 2}},
					{'Y', new[]{2, -2, 1, -1, 2, -1, 1, -1, 1}},
					{'Z', new[]{1, -2, 2, -1, 2, -1, 1, -1, 1}},
					{'-', new[]{1, -2, 1, -1, 1, -1, 2, -1, 2}},
					{'.', new[]{2, -2, 1, -1, 1, -1, 2, -1, 1}},
					{' ', new[]{1, -2, 2, -1, 1, -1, 2, -1, 1}},
					{'$', new[]{1, -2, 1, -2, 1, -2, 1, -1, 1}},
					{'/', new[]{1, -2, 1, -2, 1, -1, 1, -2, 1}},
					{'+', new[]{1, -2, 1, -1, 1, -2, 1, -2, 1}},
					{'%', new[]{1, -1, 1, -2, 1, -2, 1, -2, 1}},
					{'*', new[]{1, -2, 1, -1, 2, -1, 2, -1, 1}},
				};

		/// <summary>
		/// Initializes new instance of the Code39Barcode class.
		/// </summary>
		public Code39Barcode()
		{
			// Lowercase input is reported as its own error before the general invalid-character
			// check.
			AddValidationRule(new LowercaseValidationRule());
			// Only table keys pass, so every later table lookup in GetEncoding finds its entry;
			// '*' is reserved for the start and stop characters and does not pass.
			AddValidationRule(new InvalidCharValidationRule(_encodingTable.Keys.Where(k => k != '*').ToList()));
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

		protected override float MinUnitWidthInches => 0.011f;

		protected override float MaxUnitWidthInches => 0.022f;

		public override int MaxLength => 40;

		protected override int[] GetEncoding(string data)
		{
			BarcodeError validationRes = Validate(data);
			if (validationRes != BarcodeError.None)
			{
				throw new DYMOBarcodeException(validationRes);
			}

			List<int> encoding = new List<int>();
			// Every symbol is framed by '*' start and stop characters.
			encoding.AddRange(_encodingTable['*']);
			// Narrow inter-character gap; none follows the final '*'.
			encoding.Add(-1);
			foreach (var c in data)
			{
				encoding.AddRange(_encodingTable[c]);
				encoding.Add(-1);
			}
			// Null here means no check character; only the checksum subclasses return one.
			char? checkDigit = GetCheckDigit(data);
			if (checkDigit != null)
			{
				encoding.AddRange(_encodingTable[checkDigit.Value]);
				encoding.Add(-1);
			}
			encoding.AddRange(_encodingTable['*']);

			return encoding.ToArray();
		}

		/// <summary>
		/// Unlisted sizes, such as AutoFit, fall back to 1.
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
			}
			return 1;
		}
	}
}
