using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DYMO.LabelAPI.Barcode.ValidationRules;

namespace DYMO.LabelAPI.Barcode
{
	/// <summary>
	/// Provides functionality to draw EAN-13 barcode.
	/// </summary>
	internal class EAN13Barcode : UPCABarcode
	{
		// true equals to L Code
		private readonly bool[][] _parityPatterns = new[]
		{
			new []{true, true, true, true, true, true},
			new []{true, true, false, true, false, false},
			new []{true, true, false, false, true, false},
			new []{true, true, false, false, false, true},
			new []{true, false, true, true, false, false},
			new []{true, false, false, true, true, false},
			new []{true, false, false, false, true, true},
			new []{true, false, true, false, true, false},
			new []{true, false, true, false, false, true},
			new []{true, false, false, true, false, true},
		};

		/// <summary>
		/// Initializes new instance of the EAN13Barcode class.
		/// </summary>
		public EAN13Barcode()
		{
			AddValidationRule(new NumericOnlyValidationRule());
		}

		public override int MaxLength => 13;

		protected override int MaxDataLength => 12;

		protected override int LeftSideLength => 6;

		protected override int RightSideLength => 6;

		protected override bool UsesNumberSystemDigit => true;

		/// <summary>
		/// Index 0 is the number system digit. Indexes 1 to 6 use L or G coding chosen by the first
		/// digit; 7 and above always use R coding.
		/// </summary>
		protected override ECodeType GetParityPattern(string data, int index)
		{
			if (index >= 7)
			{
				return ECodeType.RCode;
			}
			// Short input is left-padded to 12 digits, so the leading digit that picks the parity
			// row is known. For example, "123" pads to "000000000123" and uses row 0, all L.
			string paddedData = data.PadLeft(MaxDataLength, '0');
			return _parityPatterns[int.Parse(paddedData[0].ToString())][index - 1] ? ECodeType.LCode : ECodeType.GCode;
		}

		protected override char GetCheckDigit(string data)
		{
			// if data contains check digit then get this digit from previous digits
			if (data.Length == MaxLength)
			{
				// A full 13-digit input already carries its check digit, which is used as given
				// and not recomputed.
				return data.Last();
			}
			// Reversed so the base class's position weighting runs from the rightmost data digit.
			return base.GetCheckDigit(new string(data.Reverse().ToArray()));
		}

		public override async Task<IEnumerable<BarcodeTextPart>> GetTextParts(BarcodeDrawingParameters prms)
		{
			// See 5.3.4 of 810-0458-001_RevA_Product_Programmers_Manual.pdf from Dymo
			List<BarcodeTextPart> parts = new List<BarcodeTextPart>();
			// ignoring AutoFit and Small logic and coordinates platform calculations
			// otherwise utilize platform as much as possible
			if (prms.TextPosition != EHRTPosition.Hide)
			{
				//text alignment is center, left guard space is 9 modules length, right one is 7 modules length
				// each module is composed of 1-2 bars from base unit => guard space = ?module * 2 * baseUnit - barWidth/2
				string paddedData = prms.Data.PadLeft(MaxDataLength, '0');
				// Layout is computed from the real encoding, so caption positions line up with the
				// drawn bars.
				int[] encoding = GetEncoding(prms.Data);
				float baseUnit = await GetBaseUnit(prms, encoding);
				float horizontalOffset = await CalculateHorizontalOffset(prms, encoding, baseUnit);
				float additionalOffset = await GetAdditionalHorizontalOffset(prms, encoding, baseUnit);
				float barcodeWidth = await CalculateBarcodeWidth(prms, encoding, baseUnit);
				//first character
				parts.Add(new BarcodeTextPart(paddedData.Substring(0, 1), horizontalOffset, await MeasureText(prms, paddedData.Substring(0, 1))));
				//left part
				float leftPartStart = horizontalOffset + additionalOffset + (float)StartGuard.Sum() * baseUnit;
				// Each digit has 4 elements, so the left half covers 6 × 4 = 24 entries after the
				// start guard.
				float leftPartEnd = leftPartStart + encoding.BaseUnitSum(StartGuard.Length, LeftSideLength * 4, baseUnit);
				parts.Add(new BarcodeTextPart(paddedData.Substring(1, LeftSideLength), leftPartStart, leftPartEnd - leftPartStart));
				//right part
				float rightPartStart = leftPartEnd + (float)MiddleGuard.Sum() * baseUnit;
				float rightPartEnd = rightPartStart + encoding.BaseUnitSum(StartGuard.Length + (LeftSideLength * 4) + MiddleGuard.Length,
					(RightSideLength - 1) * 4 + (EncodeCheckDigit ? 4 : 0), baseUnit);
				// Caption takes the right-hand data digits and then appends the check digit,
				// whether given or computed.
				parts.Add(new BarcodeTextPart(paddedData.Substring(LeftSideLength + 1, RightSideLength - 1) + GetCheckDigit(prms.Data),
					rightPartStart, rightPartEnd - rightPartStart));
			}
			return parts;
		}

		protected override async Task<float> CalculateBarcodeWidth(BarcodeDrawingParameters prms, int[] encoding, float baseUnit)
		{
			float barcodeWidth = await base.CalculateBarcodeWidth(prms, encoding, baseUnit);
			// ignoring AutoFit and Small logic and coordinates platform calculations
			// otherwise utilize platform as much as possible
			if (prms.TextPosition != EHRTPosition.Hide)
			{
				string paddedData = prms.Data.PadLeft(MaxDataLength, '0');
				// When a caption is shown, the width of the check digit's text is subtracted from
				// the base width.
				barcodeWidth -= await MeasureText(prms, GetCheckDigit(prms.Data).ToString());
			}
			return barcodeWidth;
		}

		protected override async Task<float> CalculateAutoUnit(BarcodeDrawingParameters prms, int[] encoding)
		{
			float width = await CalculateBarcodeWidth(prms, encoding, 1);
			float availableWidth = prms.Size.Width;
			// ignoring AutoFit and Small logic and coordinates platform calculations
			// otherwise utilize platform as much as possible
			if (prms.TextPosition != EHRTPosition.Hide)
			{
				string paddedData = prms.Data.PadLeft(MaxDataLength, '0');
				// The leading digit's caption sits outside the bars, so its width comes off both
				// the available width and the measured width before they are divided.
				availableWidth -= await MeasureText(prms, paddedData.Substring(0, 1));
				width -= await MeasureText(prms, paddedData.Substring(0, 1));
			}
			// Unit width that fills the label. For example, 300 px available over 100 units gives
			// 3 px per unit.
			return availableWidth / width;
		}
	}
}
