/*
 * Converts between zero-based counts and letter labels in the style of spreadsheet columns: A is
 * 0, Z is 25, AA is 26, ZZ is 701 and AAA is 702. Powers holds 26 raised to the powers 0 through
 * 8. The extension methods create a converter for each call, and the string version uppercases its
 * input first.
 */
using System;
using System.Linq;

namespace DYMO.Common
{
	public class NumericAlphaConverters
	{
		private string charset = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

		private long[] powers = new long[] { 1, 26, 676, 17576, 456976, 11881376, 308915776, 8031810176, 208827064576 };

		private int GetDigitValue(char digit)
		{
			return charset.IndexOf(digit);
		}

		public long ConvertFromBase26(string number)
		{
			var num_chars = number.ToCharArray();
			string reversed_num = new string(num_chars.Reverse().ToArray());

			long result = 0;

			for (int i = 0; i < reversed_num.Length; i++)
			{
				// The last letter counts from 0 and each earlier letter counts from 1, so "AB",
				// reversed to "BA", gives 1 + (0+1)*26 = 27.
				if (i == 0)
					result = GetDigitValue(reversed_num[i]);
				else
					result = (GetDigitValue(reversed_num[i]) + 1) * powers[i] + result;
			}
			return result;
		}

		public string ConvertToBase26(long number)
		{
			if (number < 0)
				return " ";

			string result = "";
			long length = DetermineLength(number);

			long diff = number;
			for (long i = 0; i < length; i++)
			{
				long power = powers[(length - 1) - i];

				// Once the remainder fits one letter, it is written as the zero-based final
				// letter.
				if (diff <= 25)
				{
					result += charset[(int)diff];
					break;
				}

				// Takes the largest letter weight j*power that still leaves enough for the remaining
				// letters. For example, 27 takes 1*26, giving A, and 1 is left for B, so the result is "AB".
				for (int j = 26; j > 0; j--)
				{
					var divisor = j * power;

					// (power - 26) / 25 is the smallest value the remaining letters can spell: 0
					// for power 26 and 26 for power 676.
					if (diff - divisor >= (power - 26) / 25)
					{
						result += charset[j - 1];
						diff -= divisor;
						break;
					}
				}
			}
			return result;

		}

		private long DetermineLength(long number)
		{
			int length = 0;
			long seriesfactor = -1;

			for (length = 1; length < powers.Length; length++)
			{
				// After length L, seriesfactor is the largest value that fits in L letters: 25,
				// then 701, then 18277.
				seriesfactor = seriesfactor + powers[length];

				if (number <= seriesfactor)
					break;
			}

			return length;
		}
	}

	public static class AlphaConverterExtensions
	{
		public static long ConvertFromBase26(this string value)
		{
			var alphaConverter = new NumericAlphaConverters();
			return alphaConverter.ConvertFromBase26(value.ToUpper());
		}

		public static string ConvertToBase26(this long value)
		{
			var alphaConverter = new NumericAlphaConverters();
			return alphaConverter.ConvertToBase26(value);
		}
	}
}
