/*
 * Draws an Intelligent Mail barcode from numeric data by turning it into a string of bar-type
 * letters, one letter per drawn bar. Text layout, drawing and size reporting each call the encoder
 * on the raw data themselves, then derive a base unit from the size setting or, for AutoFit, from
 * the available width. Each bar and each gap is one base unit wide, and there is no gap after the
 * last bar, so n letters span 2n−1 units. That same width drives horizontal alignment, the single
 * text part and the desired size.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DYMO.LabelAPI.Barcode.ValidationRules;
using DYMO.LabelAPI.IMb;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI.Barcode
{
	/// <summary>
	/// Provides functionality to draw Intelligent Mail Barcode (former OneCode and USPSA4CB).
	/// </summary>
	internal class IMBBarcode : BaseBarcode
	{
		private const int GENERATOR_POLYNOMIAL = 0b1111_0011_0101;
		private const int DEFAULT_FRAME_CHECK_SEQUENCE = 0b111_1111_1111;
		/// <summary>
		/// Static, so every instance uses this one encoder object.
		/// </summary>
		private static ImbEncoder _encoder = new ImbEncoder();

		/// <summary>
		/// Initializes new instance of the IMBBarcode class.
		/// </summary>
		public IMBBarcode()
		{
			AddValidationRule(new NumericOnlyValidationRule());
			AddValidationRule(new ValidationRules.IMBValidationRule());
		}

		public override int MaxLength => 31;

		/// <summary>
		/// Min and max are equal, so Small, SmallMedium, Medium and Large all give the same base
		/// unit; only AutoFit gives a different one.
		/// </summary>
		protected override float MinUnitWidthInches => 0.046f;

		protected override float MaxUnitWidthInches => 0.046f;

		public override Task<IEnumerable<BarcodeTextPart>> GetTextParts(BarcodeDrawingParameters prms)
		{
			string encoding = _encoder.EncodeRaw(prms.Data);

			float baseUnit = GetBaseUnit(prms, encoding);
			float fontHeightPixels = ResolutionHelper.ToPixelFromPoint(prms.FontInfo.FontSize,
				GetDeviceResolution(prms));
			float hOffset = CalculateHorizontalOffset(prms, encoding, baseUnit);
			// Bars alternate with gaps and there is no trailing gap; for example, 65 letters give
			// 129 base units.
			float totalWidth = (encoding.Length * 2 - 1) * baseUnit;

			return Task.FromResult<IEnumerable<BarcodeTextPart>>(new List<BarcodeTextPart>
			{
				new BarcodeTextPart(prms.Data, hOffset, totalWidth)
			});
		}

		protected override async Task DrawBarcode(BarcodeDrawingParameters prms)
		{
			string encoding = _encoder.EncodeRaw(prms.Data);

			float baseUnit = GetBaseUnit(prms, encoding);
			float xOffset = CalculateHorizontalOffset(prms, encoding, baseUnit);

			// When the text sits below, bars and gaps use a band 12 shorter than the area;
			// otherwise they use the full height.
			float height = prms.TextPosition == EHRTPosition.Bottom ? prms.Size.Height - 12 : prms.Size.Height;

			for (int i = 0; i < encoding.Length; i++)
			{
				float barHeight;
				float barVerticalOffset;
				// The letter sets both how tall the bar is and where it starts vertically; gaps
				// are always drawn from the top across the whole band.
				GetBarHeightOffset(encoding[i], height, out barHeight, out barVerticalOffset);

				await prms.DrawingContext.DrawBar(xOffset, barVerticalOffset, baseUnit, barHeight,
					prms.BarBrush);
				xOffset += baseUnit;
				// The gap is skipped after the last bar so the drawn width matches the 2n−1 units
				// used for sizing and alignment.
				if (i != encoding.Length - 1)
					await prms.DrawingContext.DrawSpace(xOffset, 0, baseUnit, height,
						prms.SpaceBrush);
				xOffset += baseUnit;
			}
		}

		public override Task<DYMOSize> GetDesiredSize(BarcodeDrawingParameters prms)
		{
			string encoding = _encoder.EncodeRaw(prms.Data);
			float baseUnit = GetBaseUnit(prms, encoding);

			float totalWidth = (encoding.Length * 2 - 1) * baseUnit;
			return Task.FromResult(new DYMOSize( totalWidth, prms.Size.Height));
		}
		
		/// <summary>
		/// F covers the full height, A the top two thirds, D the bottom two thirds and T the middle
		/// third; any other letter throws, so the encoder must emit only these four.
		/// </summary>
		private void GetBarHeightOffset(char c, float barcodeHeight, out float barHeight, out float barVerticalOffset)
		{
			switch (c) {
			case 'F':
				barHeight = barcodeHeight;
				barVerticalOffset = 0;
				break;
			case 'A':
				barHeight = barcodeHeight * 2 / 3;
				barVerticalOffset = 0;
				break;
			case 'D':
				barHeight = barcodeHeight * 2 / 3;
				barVerticalOffset = barcodeHeight / 3;
				break;
			case 'T':
				barHeight = barcodeHeight / 3;
				barVerticalOffset = barcodeHeight / 3;
				break;
			default:
				throw new ArgumentException("Unknown EIMBBarType");
			}
		}

		/// <summary>
		/// Fixed sizes pick min, max or blends of the two: SmallMedium is the average of min and
		/// the midpoint. AutoFit ignores both limits and fits the width.
		/// </summary>
		private float GetBaseUnit(BarcodeDrawingParameters prms, string encoding)
		{
			IResolution resolution = GetDeviceResolution(prms);
			float minWidth = ResolutionHelper.ToPixelFromInches(MinUnitWidthInches, resolution);
			float maxWidth = ResolutionHelper.ToPixelFromInches(MaxUnitWidthInches, resolution);
			switch (prms.BarcodeSize)
			{
				case EBarcodeSize.Small:
					return minWidth;
				case EBarcodeSize.SmallMedium:
					return (minWidth + (minWidth + maxWidth) / 2) / 2;
				case EBarcodeSize.Medium:
					return (minWidth + maxWidth) / 2;
				case EBarcodeSize.Large:
					return maxWidth;
				case EBarcodeSize.AutoFit:
					return CalculateAutoUnit(prms, encoding);
				default:
					throw new ArgumentException("Unknown barcode size");
			}
		}

		/// <summary>
		/// Splits the width evenly over the 2n−1 slots so the symbol fills it exactly; for example,
		/// width 258 with 65 letters gives a base unit of 2.
		/// </summary>
		private float CalculateAutoUnit(BarcodeDrawingParameters prms, string encoding)
		{
			// encoding length is 65
			int totalElements = encoding.Length * 2 - 1;
			return prms.Size.Width / totalElements;
		}

		private float CalculateHorizontalOffset(BarcodeDrawingParameters prms, string encoding, float baseUnit)
		{
			// An AutoFit symbol already spans the full width, so alignment does not apply.
			if (prms.BarcodeSize == EBarcodeSize.AutoFit)
			{
				return 0;
			}
			float totalWidth = (encoding.Length * 2 - 1) * baseUnit;
			switch (prms.HorizontalAlignment)
			{
				case EHorizAlignment.Left:
					return 0;
				case EHorizAlignment.Center:
					// Rounded down to a whole value; for example, width 300 and symbol width 258
					// give 21 when centred and 42 when right-aligned.
					return (float)Math.Floor((prms.Size.Width - totalWidth) / 2);
				case EHorizAlignment.Right:
					return (float)Math.Floor(prms.Size.Width - totalWidth);
				default:
					throw new ArgumentException("Unknown barcode alignment");
			}
		}
	}
}
