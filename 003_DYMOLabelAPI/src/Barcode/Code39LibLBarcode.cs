using DYMO.LabelAPI.Barcode.ValidationRules;

namespace DYMO.LabelAPI.Barcode
{
	/// <summary>
	/// Provides functionality to draw Code 3 of 9 (Code 39) barcode.
	/// </summary>
	internal class Code39LibLBarcode : BaseCode3of9Barcode
	{
		/// <summary>
		/// Initializes new instance of the Code39LibLBarcode class.
		/// </summary>
		public Code39LibLBarcode()
		{
			// Length is checked with spaces removed, allowing 13 or 14 digits.
			AddValidationRule(new LibLengthValidationRule(13, 14, s => s.Replace(" ", string.Empty)));
		}

		protected override char? GetCheckDigit(string data)
		{
			int sum = 0;
			string dataReplaced = data.Replace(" ", string.Empty);
			for (int i = 0; i < dataReplaced.Length; i++)
			{
				// This assumes digit characters; the value is the digit's numeric value.
				int charAsNumber = dataReplaced[i] - '0';
				// multiply odds by 2, subtract 9 if result is more than 9
				if (i % 2 == 0)
				{
					// Digits at even indexes (0, 2, …) are doubled. Code39LibRBarcode doubles the
					// odd indexes instead.
					charAsNumber = charAsNumber + charAsNumber;
				}
				if (charAsNumber > 9)
					charAsNumber -= 9;
				sum += charAsNumber;
			}

			// round sum by 10 and subtract our sum
			sum = 10 - (sum % 10);
			// A sum already a multiple of 10 gives 0, not 10. For example, a sum of 37 gives 3,
			// and a sum of 40 gives 0.
			if (sum == 10)
				sum = 0;

			// return sum converted to char
			return (char)(sum + '0');
		}
	}
}
