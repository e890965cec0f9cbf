/*
 * Encodes UPC-E by reusing the UPC-A steps with a 7-digit padded body, no middle guard, a
 * six-entry stop guard and no encoded check digit. The check digit is computed from the body
 * expanded to 11 UPC-A digits, and it picks a parity row that decides, per position, whether a
 * digit pattern is reversed. The text layout shows the number-system digit, one six-digit group
 * and the check digit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DYMO.LabelAPI.Barcode
{
    internal class UPCEBarcode : UPCABarcode
    {
        /// <summary>
        /// One row per check digit; true marks a position encoded with the reversed GCode pattern.
        /// </summary>
        private bool[][] _parityPatterns = 
			{
				new bool[] { true, true, true, false, false, false },
				new bool[] { true, true, false, true, false, false },
				new bool[] { true, true, false, false, true, false },
				new bool[] { true, true, false, false, false, true },
				new bool[] { true, false, true, true, false, false },
				new bool[] { true, false, false, true, true, false },
				new bool[] { true, false, false, false, true, true },
				new bool[] { true, false, true, false, true, false },
				new bool[] { true, false, true, false, false, true },
				new bool[] { true, false, false, true, false, true }
			};

		public UPCEBarcode()
		{
			AddValidationRule(new NumericOnlyValidationRule());
			AddValidationRule(new UPCEValidationRule());
		}

		public override int MaxLength 
		{ 
			get 
			{ 
				return 8; 
			} 
		}

		protected override int MaxDataLength
		{
			get
			{
				return 7;
			}
		}

		protected override int[] MiddleGuard
		{
			get
			{
				return new int[0];
			}
		}

		protected override int[] StopGuard
		{
			get
			{
				return new int[] { 1, 1, 1, 1, 1, 1 };
			}
		}

		protected override int LeftSideLength
		{
			get
			{
				return 3;
			}
		}

		protected override int RightSideLength
		{
			get
			{
				return 3;
			}
		}

		/// <summary>
		/// Index 0 is the number-system digit, so encoding covers positions 1 to 6 only.
		/// </summary>
		protected override bool UsesNumberSystemDigit
		{
			get
			{
				return true;
			}
		}

		protected override UPCABarcode.ECodeType GetParityPattern(string data, int index) 
		{
			string padded = data.PadLeft(MaxDataLength, '0');

			char checkDigit = GetCheckDigit(padded);
			// The check digit selects the row and number system 1 inverts it: for 0123450 the
			// check digit is 5, so digits 1 to 6 get G, L, L, G, G, L.
			bool[] pattern = _parityPatterns[int.Parse(checkDigit.ToString())];

			if (padded.StartsWith("1"))
			{
				pattern = pattern.Select(p => !p).ToArray();
			}
			
			// Positions run 1 to 6, so index − 1 maps them onto the six row entries.
			return pattern[index - 1] ? ECodeType.GCode : ECodeType.LCode;
		}

		protected override string ModifyPaddedDataForEncoding(string data)
		{
			// An 8-character input is cut to its first 7, dropping the supplied check digit from
			// the encoded body.
			if (data.Length < this.MaxLength)
			{
				return data;
			}
			else
			{
				return data.Substring(0, MaxDataLength);
			}
		}

		protected override char GetCheckDigit(string data)
		{
			if (data.Length == this.MaxLength)
			{
				return data.Last();
			}

			// base.GetCheckDigit compares against this class's MaxLength of 8, so the 11-digit
			// expansion is always computed, never taken as given.
			string padded = data.PadLeft(MaxDataLength, '0');			
			string expanded = ExpandToUPCA(padded);			
			return base.GetCheckDigit(expanded);
		}

		/// <summary>
		/// No check-digit pattern is appended; the check digit shows only through the parity row.
		/// </summary>
		protected override bool EncodeCheckDigit
		{
			get
			{
				return false;
			}
		}

		public override async Task<IEnumerable<BarcodeTextPart>> GetTextParts(BarcodeDrawingParameters prms)
		{
			List<BarcodeTextPart> parts = new List<BarcodeTextPart>();

			if (prms.TextPosition != EHRTPosition.None)
			{
				var padded = prms.Data.PadLeft(MaxDataLength, '0');
				var encoding = GetEncoding(prms.Data);

				float baseUnit = await GetBaseUnit(prms, encoding);
				float horizontalOffset = await CalculateHorizontalOffset(prms, encoding, baseUnit);
				float additionalOffset = await GetAdditionalHorizontalOffset(prms, encoding, baseUnit);
				float barcodeWidth = await CalculateBarcodeWidth(prms, encoding, baseUnit);
				
				// The number system character
				parts.Add(
					new BarcodeTextPart(
						padded.Substring(0, 1),
						horizontalOffset,
						await MeasureText(prms, padded.Substring(0, 1))
						)
					);

				// The first (left) chunk of digits
				float chunk2XLocation =
					(horizontalOffset + additionalOffset) +
					(StartGuard.Sum() * baseUnit);

				// One span covers all six body digits, (3 + 3) × 4 = 24 entries after the start
				// guard, since there is no middle guard.
				float chunk2XEnd =
					chunk2XLocation +
					encoding.BaseUnitSum(
						StartGuard.Length,
						(LeftSideLength + RightSideLength) * 4,
						baseUnit);

				parts.Add(
					new BarcodeTextPart(
						padded.Substring(1, 6),
						chunk2XLocation,
						chunk2XEnd - chunk2XLocation)
					);

				// Finally the check digit
				char checkDigit = GetCheckDigit(padded);
				
				// The check digit is right-aligned at the end of the full width, as in
				// UPCABarcode.
				float xLocation = await MeasureText(prms, checkDigit.ToString());
				parts.Add(
					new BarcodeTextPart(
						checkDigit.ToString(),
						horizontalOffset + barcodeWidth - xLocation,
						xLocation
						)
					);
			}

			return parts;
		}
		
		private string ExpandToUPCA(string data)
		{
			var padded = data.PadLeft(MaxDataLength, '0');

			// The last digit selects the expansion: 0123453 becomes 0 + 123 + 00000 + 45 =
			// 01230000045, and 0123450 becomes 01200000345.
			switch (padded.Last())
			{
				case '0':
					return String.Format("{0}{1}00000{2}", padded.First(), padded.Substring(1, 2), padded.Substring(3, 3));

				case '1':
					return String.Format("{0}{1}10000{2}", padded.First(), padded.Substring(1, 2), padded.Substring(3, 3));

				case '2':
					return String.Format("{0}{1}20000{2}", padded.First(), padded.Substring(1, 2), padded.Substring(3, 3));

				case '3':
					return String.Format("{0}{1}00000{2}", padded.First(), padded.Substring(1, 3), padded.Substring(4, 2));

				case '4':
					return String.Format("{0}{1}00000{2}", padded.First(), padded.Substring(1, 4), padded.Substring(5, 1));

				case '5':
					return String.Format("{0}{1}00005", padded.First(), padded.Substring(1, 5));

				case '6':
					return String.Format("{0}{1}00006", padded.First(), padded.Substring(1, 5));

				case '7':
					return String.Format("{0}{1}00007", padded.First(), padded.Substring(1, 5));

				case '8':
					return String.Format("{0}{1}00008", padded.First(), padded.Substring(1, 5));

				case '9':
					return String.Format("{0}{1}00009", padded.First(), padded.Substring(1, 5));

				default:
					// Thrown when the last character is not a digit.
					throw new ArgumentException("Invalid data");
			}
		}
    }
}
