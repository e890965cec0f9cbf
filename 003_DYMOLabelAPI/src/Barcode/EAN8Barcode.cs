using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DYMO.LabelAPI.Barcode.ValidationRules;

namespace DYMO.LabelAPI.Barcode
{
	/// <summary>
	/// Provides functionality to draw EAN-8 barcode.
	/// </summary>
	internal class EAN8Barcode : UPCABarcode
	{
		/// <summary>
		/// Initializes new instance of the EAN8Barcode class.
		/// </summary>
		public EAN8Barcode()
		{
			AddValidationRule(new NumericOnlyValidationRule());
		}

		public override int MaxLength => 8;

		protected override int MaxDataLength => 7;

		protected override int LeftSideLength => 4;

		protected override int RightSideLength => 3;

		protected override char GetCheckDigit(string data)
		{
			// if data contains check digit then get this digit from previous digits
			if (data.Length == MaxLength)
			{
				return data.Last();
			}
			// Reversed so the base weighting starts at the rightmost data digit.
			return base.GetCheckDigit(new string(data.Reverse().ToArray()));
		}

		protected override Task<float> GetAdditionalHorizontalOffset(BarcodeDrawingParameters prms, int[] encoding, float baseUnit)
		{
			// EAN-8 has no number system digit outside the bars, so no extra left offset.
			return Task.FromResult(0f);
		}

		protected override Task<float> CalculateBarcodeWidth(BarcodeDrawingParameters prms, int[] encoding, float baseUnit)
		{
			// The width is the sum of the absolute element widths times the unit, with no caption
			// adjustment.
			return Task.FromResult(encoding.Aggregate(0, (total, next) => total + Math.Abs(next)) * baseUnit);
		}

		protected override async Task<float> CalculateAutoUnit(BarcodeDrawingParameters prms, int[] encoding)
		{
			float width = await CalculateBarcodeWidth(prms, encoding, 1);
			float availableWidth = prms.Size.Width;
			// Unlike EAN-13, no leading caption digit is subtracted, since all of EAN-8's text
			// sits under the bars.
			return availableWidth / width;
		}

		public override async Task<IEnumerable<BarcodeTextPart>> GetTextParts(BarcodeDrawingParameters prms)
		{
			// See 5.3.4 of 810-0458-001_RevA_Product_Programmers_Manual.pdf from Dymo
			List<BarcodeTextPart> parts = new List<BarcodeTextPart>();
			// ignoring AutoFit and Small logic and coordinates platform calculations
			// otherwise utilize platform as much as possible
			if (prms.TextPosition != EHRTPosition.Hide)
			{
				//text alignment is center, guard space is 3 modules length
				// each module is composed of 1-2 bars from base unit => guard space = ?module * 2 * baseUnit - barWidth/2
				string paddedData = prms.Data.PadLeft(MaxDataLength, '0');
				int[] encoding = GetEncoding(prms.Data);
				float baseUnit = await GetBaseUnit(prms, encoding);
				float horizontalOffset = await CalculateHorizontalOffset(prms, encoding, baseUnit);
				float barcodeWidth = await CalculateBarcodeWidth(prms, encoding, baseUnit);
				//left part
				float leftPartStart = horizontalOffset + (float)StartGuard.Sum() * baseUnit;
				float leftPartEnd = leftPartStart + encoding.BaseUnitSum(StartGuard.Length, LeftSideLength * 4, baseUnit);
				// The left caption is the first 4 digits; EAN-8 has no digit outside the guards.
				parts.Add(new BarcodeTextPart(paddedData.Substring(0, LeftSideLength), leftPartStart, leftPartEnd - leftPartStart));
				//right part
				float rightPartStart = leftPartEnd + (float)MiddleGuard.Sum() * baseUnit;
				float rightPartEnd = rightPartStart + encoding.BaseUnitSum(StartGuard.Length + (LeftSideLength * 4) + MiddleGuard.Length,
					(RightSideLength + 1) * 4, baseUnit);
				string rightPartText = paddedData.Substring(LeftSideLength, RightSideLength) + GetCheckDigit(prms.Data);
				parts.Add(new BarcodeTextPart(rightPartText, rightPartStart, rightPartEnd - rightPartStart));

			}
			return parts;
		}
	}
}
