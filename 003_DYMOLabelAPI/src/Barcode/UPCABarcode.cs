/*
 * Encodes UPC-A digits into a signed run of module widths and places the human-readable digits
 * around it. GetEncoding validates the data, pads it with leading zeros, then appends guards,
 * digit patterns and, when needed, a computed check digit. The width, auto-unit, offset and
 * text-part methods reserve room outside the bars for the leading number-system digit and the
 * trailing check digit whenever text is shown. Virtual lengths, guards and flags let a subclass
 * reuse these steps with another layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI.Barcode
{
	internal class UPCABarcode : Base1DBarcode
	{
        /// <summary>
        /// LCode and RCode use the table pattern as written; GCode uses it reversed.
        /// </summary>
        protected enum ECodeType { LCode, GCode, RCode }

		public UPCABarcode()
		{
			AddValidationRule(new NumericOnlyValidationRule());
		}

		protected override float MinUnitWidthInches 
		{ 
			get 
			{ 
				return 0.017f; 
			} 
		}
		protected override float MaxUnitWidthInches 
		{ 
			get 
			{ 
				return 0.024f; 
			} 
		}
		
		public override int MaxLength 
		{ 
			get 
			{ 
				return 12; 
			} 
		}

		/// <summary>
		/// Each read builds a new ten-entry dictionary; every pattern has four widths summing to
		/// seven units.
		/// </summary>
		protected Dictionary<Char, int[]> EncodingTable
		{
			get
			{
				var retVal = new Dictionary<char, int[]>();
				retVal.Add('0', new int[] { 3, 2, 1, 1 });
				retVal.Add('1', new int[] { 2, 2, 2, 1 });
				retVal.Add('2', new int[] { 2, 1, 2, 2 });
				retVal.Add('3', new int[] { 1, 4, 1, 1 });
				retVal.Add('4', new int[] { 1, 1, 3, 2 });
				retVal.Add('5', new int[] { 1, 2, 3, 1 });
				retVal.Add('6', new int[] { 1, 1, 1, 4 });
				retVal.Add('7', new int[] { 1, 3, 1, 2 });
				retVal.Add('8', new int[] { 1, 2, 1, 3 });
				retVal.Add('9', new int[] { 3, 1, 1, 2 });

				return retVal;
			}
		}

		/// <summary>
		/// Input shorter than 11 digits is left-padded with zeros to this length before encoding.
		/// </summary>
		protected virtual int MaxDataLength
		{
			get
			{
				return 11;
			}
		}

		protected virtual int LeftSideLength
		{
			get
			{
				return 6;
			}
		}

		protected virtual int RightSideLength
		{
			get
			{
				return 5;
			}
		}

		protected virtual int[] StartGuard
		{
			get
			{
				return new int[] { 1, 1, 1 };
			}
		}

		protected virtual int[] MiddleGuard
		{
			get
			{
				return new int[] { 1, 1, 1, 1, 1 };
			}
		}

		protected virtual int[] StopGuard
		{
			get
			{
				return new int[] { 1, 1, 1 };
			}
		}

		protected virtual bool UsesNumberSystemDigit
		{
			get
			{
				return false;
			}
		}

		protected virtual bool EncodeCheckDigit
		{
			get
			{
				return true;
			}
		}
				
		protected virtual char GetCheckDigit(string data)
		{
			// Data already at full length carries its own check digit, which is returned
			// unchanged.
			if (data.Length == this.MaxLength)
			{
				return data.Last();
			}
			
			// Digits at even indexes are summed and tripled, odd indexes are added, and the check
			// digit lifts the total to a multiple of ten: for 03600029145, 14 × 3 + 16 = 58, so
			// the result is 10 − 8 = 2.
			int checkDigit = 0, sum;

			for (int i = 0; i < data.Length; i++)
			{
				if (i % 2 == 0)
				{
					checkDigit += int.Parse(data[i].ToString());
				}
			}

			checkDigit *= 3;
			sum = 0;

			for (int i = 0; i < data.Length; i++)
			{
				if (i % 2 != 0)
				{
					sum += int.Parse(data[i].ToString());
				}
			}

			int mod = (checkDigit + sum) % 10;			
			// A total already divisible by ten gives '0' rather than "10".
			return (mod == 0) ? '0' : (10 - mod).ToString()[0];
		}

		protected virtual ECodeType GetParityPattern(string data, int index) 
		{
			return ECodeType.LCode;
		}

		protected virtual string ModifyPaddedDataForEncoding(string data)
		{
			// Default does noting.  Override to do modifications before encoding.
			return data;
		}

		protected override int[] GetEncoding(string data)
		{
			// Invalid data throws the barcode exception carrying the returned error, before any
			// padding.
			BarcodeError validationResult = Validate(data);

			if (validationResult != BarcodeError.None)
			{
				throw new DYMOBarcodeException(validationResult);
			}

			// PadLeft never truncates, so a 12-digit input stays 12 long and keeps its own last
			// digit.
			string paddedData = data.PadLeft(MaxDataLength, '0');
			paddedData = ModifyPaddedDataForEncoding(paddedData);

			List<int> retVal = new List<int>();
			
			retVal.AddRange(StartGuard);
			
			var x = UsesNumberSystemDigit ? 1 : 0;
			// With UsesNumberSystemDigit the first padded character is skipped, so positions start
			// at 1.
			for (int i = x; i < LeftSideLength + x; i++)
			{
				retVal.AddRange(EncodeDigit(paddedData, i));
			}

			retVal.AddRange(MiddleGuard);
			
			// The right side runs to the end of the padded data: indexes 6 to 10 for 11 digits, 6
			// to 11 for 12 digits.
			for (int i = LeftSideLength + x; i < paddedData.Length; i++)
			{
				retVal.AddRange(EncodeDigit(paddedData, i));
			}

			// The computed check digit is added only when the data did not supply one, so UPC-A
			// always encodes 12 digits.
			if (EncodeCheckDigit && paddedData.Length < MaxLength)
			{
				retVal.AddRange(EncodingTable[GetCheckDigit(paddedData)]);
			}

			retVal.AddRange(StopGuard);

			// Entries at odd indexes are negated, so signs alternate from a positive first entry;
			// a UPC-A run has 59 entries (3 + 24 + 5 + 24 + 3).
			for (int i = 0; i < retVal.Count; i++)
			{
				if (i % 2 != 0)
				{
					retVal[i] = retVal[i] * -1;
				}
			}

			return retVal.ToArray();
		}

		public override async Task<IEnumerable<BarcodeTextPart>> GetTextParts(BarcodeDrawingParameters prms)
		{
			List<BarcodeTextPart> parts = new List<BarcodeTextPart>();

			if (prms.TextPosition != EHRTPosition.None)
			{
				var padded = prms.Data.PadLeft(MaxDataLength, '0');			
				// Encoding here also validates, so invalid data throws before any text is
				// measured.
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

				// The left span covers the six left digit patterns after the start guard, 6 × 4 =
				// 24 entries of seven units each, so 42 base units.
				float chunk2XEnd =
					chunk2XLocation +
					encoding.BaseUnitSum(
						StartGuard.Length,
						LeftSideLength * 4,
						baseUnit);

				// The text is padded characters 1 to 5, because character 0 is drawn on its own as
				// the number-system digit.
				parts.Add(
					new BarcodeTextPart(
						padded.Substring(1, LeftSideLength - 1),
						chunk2XLocation,
						chunk2XEnd - chunk2XLocation)
					);

				// The second (right) chunk of digits
				float chunk3X = chunk2XEnd + (MiddleGuard.Sum() * baseUnit);
				// The right span starts past the middle guard and covers RightSideLength digits
				// plus four entries for the check digit when it is encoded.
				float chunk3XEnd =
					chunk3X +
					encoding.BaseUnitSum(
						StartGuard.Length + LeftSideLength * 4 + MiddleGuard.Length,
						RightSideLength * 4 + (EncodeCheckDigit ? 4 : 0),
						baseUnit);

				parts.Add(
					new BarcodeTextPart(
						padded.Substring(LeftSideLength, RightSideLength),
						chunk3X,
						chunk3XEnd - chunk3X)
					);
				
				// A full 12-character input shows its own last digit; shorter input shows the
				// computed one.
				char checkDigit = padded.Length == this.MaxLength ?
					padded.Last() :
					GetCheckDigit(padded);

				// The check digit is right-aligned to the end of the full width, which
				// CalculateBarcodeWidth already widened by this text.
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

		protected override async Task<float> CalculateBarcodeWidth(
			BarcodeDrawingParameters prms,
			int[] encoding,
			float baseUnit)
		{
			float barcodeWidth = await base.CalculateBarcodeWidth(
				prms,
				encoding,
				baseUnit);

			// There are spaces for the check digit and the number system
			if (prms.TextPosition != EHRTPosition.None)
			{
				var padded = prms.Data.PadLeft(MaxDataLength, '0');
				// With text shown, the width grows by the measured widths of the leading digit and
				// the check digit drawn outside the bars.
				barcodeWidth += await MeasureText(prms, padded.Substring(0, 1));
				barcodeWidth += await MeasureText(
					prms,
					GetCheckDigit(prms.Data).ToString()
					);
			}

			return barcodeWidth;
		}

		protected override async Task<float> CalculateAutoUnit(
			BarcodeDrawingParameters prms,
			int[] encoding)
		{
			// Measuring at baseUnit 1.0 gives the width per unit; text widths don't depend on the
			// unit, so they are taken off both sides before dividing.
			float width = await CalculateBarcodeWidth(prms, encoding, 1.0f);
			float availableWidth = prms.Size.Width;

			if (prms.TextPosition != EHRTPosition.None)
			{				
				string padded = prms.Data.PadLeft(MaxDataLength, '0');
				availableWidth -= await MeasureText(prms, padded.Substring(0, 1));
				availableWidth -= await MeasureText(
					prms,
					GetCheckDigit(prms.Data).ToString()
					);

				width -= await MeasureText(prms, padded.Substring(0, 1));
				width -= await MeasureText(
					prms,
					GetCheckDigit(padded).ToString()
					);
			}

			// For instance, 190 of available width over 95 gives a unit of 2.
			return availableWidth / width;
		}
		
		protected override async Task<float> GetAdditionalHorizontalOffset(
			BarcodeDrawingParameters prms,
			int[] encoding,
			float baseUnit)
		{
			// Shifts the bars right by the width of the leading digit only when text is shown;
			// otherwise 0.
			float retVal = 0.0f;

			if (prms.TextPosition != EHRTPosition.None)
			{
				string padded = prms.Data.PadLeft(MaxDataLength, '0');
				retVal += await MeasureText(prms, padded.Substring(0, 1));
			}

			return retVal;
		}

		protected override float GetSizeAdjustingCoefficient(BarcodeDrawingParameters prms)
		{
			// Small and SmallMedium give 0.6, Medium 0.75, Large 0.9, and any other size 1.0.
			switch (prms.BarcodeSize)
			{
				case EBarcodeSize.Small:
					{
						return 0.6f;
					}

				case EBarcodeSize.SmallMedium:
					{
						return 0.6f;
					}

				case EBarcodeSize.Medium:
					{
						return 0.75f;
					}

				case EBarcodeSize.Large:
					{
						return 0.9f;
					}

				default:
					{
						return 1.0f;
					}
			}
		}

		private IEnumerable<int> EncodeDigit(string data, int index)
		{
			IEnumerable<int> retVal;

			// GCode reverses the four widths: '1' (2, 2, 2, 1) becomes (1, 2, 2, 2).
			switch (GetParityPattern(data, index))
			{
				case ECodeType.LCode:
				case ECodeType.RCode:
					{
						retVal = EncodingTable[data[index]];
                        break;
					}

				case ECodeType.GCode:
					{
						retVal = EncodingTable[data[index]].Reverse();
                        break;
					}

				default:
					{
						throw new ArgumentException("Unknown parity pattern");
					}
			}

			return retVal;
		}
	}
}
