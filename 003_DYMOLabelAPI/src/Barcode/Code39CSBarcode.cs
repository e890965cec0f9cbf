using System.Linq;

namespace DYMO.LabelAPI.Barcode
{
	/// <summary>
	/// Provides functionality to draw Code 39 with Check Sum.
	/// </summary>
	internal class Code39CSBarcode : Code39Barcode
	{
		// overrides mod 43 to get check digit
		protected override char? GetCheckDigit(string data)
		{
			// sum char values
			int sum = 0;
			foreach (var c in data)
			{
				// The value of a character is its position in the table's key order, '0' through
				// '%', so reordering the table changes every checksum. For example, "AB" sums 10 +
				// 11 = 21.
				sum += _encodingTable.Keys.ToList().IndexOf(c);
			}
			// Mod 43 picks a key by position, so the '*' entry at index 43 is never chosen.
			return _encodingTable.Keys.ElementAt(sum % 43);
		}
	}
}
