/*
 * Draws Interleaved 2 of 5 inside a rectangular frame with a mod-10 check digit. Data of up to 13
 * digits is left-padded with zeros to 13 and the check digit is appended, giving the 14 digits
 * that the base class encodes in pairs. The width used for sizing, alignment and text adds a quiet
 * zone of 13 base units on each side. Drawing fills that whole width with the space brush and
 * outlines it with a frame two units thick. It then draws the bars inside, starting after the left
 * quiet zone. The text shows the 14-digit string.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DYMO.LabelAPI.Barcode.ValidationRules;

namespace DYMO.LabelAPI.Barcode
{
	/// <summary>
	/// Provides functionality to draw Interleaved 2 of 5 barcode.
	/// </summary>
	internal class ITFBarcode : Code2of5Barcode
	{
		/// <summary>
		/// Initializes new instance of the ITFBarcode class.
		/// </summary>
		public ITFBarcode()
		{
			AddValidationRule(new NumericOnlyValidationRule());
		}

		/// <summary>
		/// Digits at even indexes are weighted 3 and those at odd indexes 1; for example,
		/// "0000000000123" sums to (1+3)×3+2=14, so the result is 10−4, giving '6'. A sum divisible
		/// by 10 gives '0'.
		/// </summary>
		protected override char? GetCheckDigit(string data)
		{
			int evenSum = 0;
			for (int i = 0; i < data.Length; i++)
			{
				if (i % 2 == 0)
				{
					evenSum += int.Parse(data[i].ToString());
				}

			}
			evenSum *= 3;
			int oddSum = 0;
			for (int i = 0; i < data.Length; i++)
			{
				if (i % 2 != 0)
				{
					oddSum += int.Parse(data[i].ToString());
				}
			}
			int sum = (evenSum + oddSum) % 10;
			if (sum == 0)
				return '0';
			return (10 - sum).ToString()[0];
		}

		protected override float MinUnitWidthInches => 0.025f;

		protected override float MaxUnitWidthInches => 0.05f;

		public override int MaxLength => 14;

		protected override int[] GetEncoding(string data)
		{
			// Padding and adding the check digit first guarantees an even 14-digit string, so the
			// pairwise encoding in the base class never runs out of digits.
			return base.GetEncoding(AddCheckDigitToData(data));
		}

		protected override async Task<float> CalculateBarcodeWidth(BarcodeDrawingParameters prms, int[] encoding, float baseUnit)
		{
			float width = await base.CalculateBarcodeWidth(prms, encoding, baseUnit);
			// 13 base units are added on each side, so the frame encloses blank margins around the
			// bars.
			float quietZone = 13 * baseUnit;
			return width + 2 * quietZone;
		}

		public override async Task<DYMOSize> GetDesiredSize(BarcodeDrawingParameters prms)
		{
			// GetEncoding pads again, but the string already has 14 digits, so the second pass
			// returns it unchanged.
			int[] encoding = GetEncoding(AddCheckDigitToData(prms.Data));
			float baseUnit = await GetBaseUnit(prms, encoding);
			return new DYMOSize(await CalculateBarcodeWidth(prms, encoding, baseUnit), prms.Size.Height);
		}

		protected override async Task DrawBarcode(BarcodeDrawingParameters prms)
		{
			// Invalid data draws nothing instead of throwing the exception that GetEncoding would
			// raise.
			if (Validate(prms.Data) != BarcodeError.None)
				return;
			string dataToEncode = AddCheckDigitToData(prms.Data);

			int[] encoding = GetEncoding(dataToEncode);
			float baseUnit = await GetBaseUnit(prms, encoding);
			float widthWithoutQuietZone = await base.CalculateBarcodeWidth(prms, encoding, baseUnit);
			// quiet zone is 13 base units wide
			float quietZone = 13 * baseUnit;
			float totalWidth = await CalculateBarcodeWidth(prms, encoding, baseUnit);
			float fontHeightPixels = 0;
			float yOffset = 0;
			// With hidden text the font height stays 0, so the bars use the full height. Text on
			// top moves the frame and bars down by the font height.
			if (prms.TextPosition != EHRTPosition.Hide)
			{
				fontHeightPixels = ResolutionHelper.ToPixelFromPoint(prms.FontInfo.FontSize,
					GetDeviceResolution(prms));
				yOffset = prms.TextPosition == EHRTPosition.Top ? fontHeightPixels : 0;
			}

			float xOffset = await CalculateHorizontalOffset(prms, encoding, baseUnit);
			// Clears the full width, quiet zones included, with the space brush before the frame
			// and bars are drawn over it.
			await prms.DrawingContext.DrawSpace(xOffset, 0, await CalculateBarcodeWidth(prms, encoding, baseUnit),
				prms.Size.Height,
				prms.SpaceBrush);

			// The frame is 2 base units thick; when the text sits below, the bottom side is raised
			// above the text.
			float rectThickness = 2 * baseUnit;
			// top side
			await prms.DrawingContext.DrawBar(xOffset, yOffset, totalWidth, rectThickness, prms.BarBrush);
			// left side
			await prms.DrawingContext.DrawBar(xOffset, yOffset, rectThickness, prms.Size.Height - fontHeightPixels,
				prms.BarBrush);
			// bottom side
			await prms.DrawingContext.DrawBar(xOffset,
				prms.Size.Height - rectThickness - (prms.TextPosition == EHRTPosition.Top ? 0 : fontHeightPixels),
				totalWidth,
				rectThickness, prms.BarBrush);
			// right side
			await prms.DrawingContext.DrawBar(xOffset + totalWidth - rectThickness, yOffset, rectThickness,
				prms.Size.Height - fontHeightPixels, prms.BarBrush);

			// Bars start after the left quiet zone.
			xOffset += quietZone;
			// Bars fill the height left after the text and the top and bottom frame sides.
			float barHeight = prms.Size.Height - fontHeightPixels - 2 * rectThickness;
			foreach (int t in encoding)
			{
				// Positive values draw bars; negative values only advance as spaces. Zero would
				// stall the position, so it throws.
				if (t > 0)
					await prms.DrawingContext.DrawBar(xOffset,yOffset + rectThickness, Math.Abs(t) * baseUnit, barHeight,
						prms.BarBrush);
				else if (t == 0)
					throw new DYMOBarcodeException("Invalid encoding.");
				xOffset += Math.Abs(t) * baseUnit;
			}
		}

		public override async Task<IEnumerable<BarcodeTextPart>> GetTextParts(BarcodeDrawingParameters prms)
		{
			int[] encoding = GetEncoding(prms.Data);
			float baseUnit = await GetBaseUnit(prms, encoding);
			float fontHeightPixels = ResolutionHelper.ToPixelFromPoint(prms.FontInfo.FontSize,
				GetDeviceResolution(prms));
			float hOffset = await CalculateHorizontalOffset(prms, encoding, baseUnit);
			float vOffset = prms.TextPosition == EHRTPosition.Top ? 0 : prms.Size.Height;
			float totalWidth = await CalculateBarcodeWidth(prms, encoding, baseUnit);
			return new List<BarcodeTextPart>
			{
				new BarcodeTextPart(AddCheckDigitToData(prms.Data), hOffset, totalWidth)
			};
		}

		/// <summary>
		/// Each listed size has its own factor; any other size, such as AutoFit, gets 1.
		/// </summary>
		protected override float GetSizeAdjustingCoefficient(BarcodeDrawingParameters prms)
		{
			switch (prms.BarcodeSize)
			{
				case EBarcodeSize.Small:
					return 0.75f;
				case EBarcodeSize.SmallMedium:
					return 0.75f;
				case EBarcodeSize.Medium:
					return 0.8f;
				case EBarcodeSize.Large:
					return 0.75f;
			}
			return 1;
		}
		
		/// <summary>
		/// For example, "123" becomes "0000000000123" and then "00000000001236". Data of exactly 14
		/// digits is kept as given, with its last digit taken as the check digit.
		/// </summary>
		private string AddCheckDigitToData(string data)
		{
			string dataWithCheckDigit = data;
			if (dataWithCheckDigit.Length <= 13)
			{
				dataWithCheckDigit = dataWithCheckDigit.PadLeft(13, '0');
			}
			if (dataWithCheckDigit.Length < 14)
			{
				dataWithCheckDigit += GetCheckDigit(dataWithCheckDigit).ToString();
			}
			return dataWithCheckDigit;
		}
	}
}
