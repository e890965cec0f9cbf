using DYMO.LabelAPI.Barcode.ValidationRules;

namespace DYMO.LabelAPI.Barcode
{
	internal class Code39LibRBarcode : BaseCode3of9Barcode
	{
		public Code39LibRBarcode()
		{
			// Spaces are ignored for the 13 or 14 digit length check.
			AddValidationRule(new LibLengthValidationRule(13, 14, s => s.Replace(" ", string.Empty)));
		}

		protected override char? GetCheckDigit(string data)
		{
			// digits at odd places are doubled, 9 is subtracted from values greater than 9
			// round by 10 and subtract from 10
			int sum = 0;
			string dataReplaced = data.Replace(" ", string.Empty);
			for (int i = 0; i < dataReplaced.Length; i++)
			{
				int charAsNumber = (dataReplaced[i] - '0');
				// Odd indexes are doubled here, the opposite of Code39LibLBarcode. For example, 7
				// doubled is 14, which becomes 5.
				if (i % 2 == 1)
				{
					charAsNumber = charAsNumber + charAsNumber;
				}
				if (charAsNumber > 9)
					charAsNumber -= 9;
				sum += charAsNumber;
			}

			sum = 10 - (sum % 10);
			// Keeps the result a single digit from 0 to 9.
			if (sum == 10)
				sum = 0;
			return (char)(sum + '0');
		}
	}
}
