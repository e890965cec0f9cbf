/*
 * Recolors labels moved to stock with different background and foreground colors. Each color is
 * treated as a point between background and foreground: GetGradientValue finds how far along an
 * old color sits, and GetGradientColor rebuilds a color at that position between the new pair.
 * MigrateColor chooses between exact matches and this interpolation, and the border and object
 * migrators apply it to each brush. The BW equivalents build white-background label infos for the
 * same paper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
	public static class ColorUtility
	{
		public static DYMOColor GetGradientColor(DYMOColor backgroundColor, DYMOColor foregroundColor, float gradient)
		{
			// Blends each channel as background + (foreground - background) * gradient, rounded to
			// three decimals; for example, background R 1, foreground R 0 and gradient 0.25 give
			// 0.75.
			float deltaRed = foregroundColor.R - backgroundColor.R;
			float deltaGreen = foregroundColor.G - backgroundColor.G;
			float deltaBlue = foregroundColor.B - backgroundColor.B;
			float deltaAlpha = foregroundColor.A - backgroundColor.A;
			float gradRedVal = (float)Math.Round(backgroundColor.R + (deltaRed * gradient), 3);
			float gradGreenVal = (float)Math.Round(backgroundColor.G + (deltaGreen * gradient), 3);
			float gradBlueVal = (float)Math.Round(backgroundColor.B + (deltaBlue * gradient), 3);
			float gradAlphaVal = (float)Math.Round(backgroundColor.A + (deltaAlpha * gradient), 3);
			// Math.Abs mirrors negative results and Math.Min caps values above 1, so each channel
			// lands in 0 to 1; the constructor takes alpha first.
			return new DYMOColor(Math.Min(Math.Abs(gradAlphaVal), 1.0f), Math.Min(Math.Abs(gradRedVal), 1.0f), Math.Min(Math.Abs(gradGreenVal), 1.0f), Math.Min(Math.Abs(gradBlueVal), 1.0f));
		}

		public static float GetGradientValue(DYMOColor backgroundColor, DYMOColor foregroundColor, DYMOColor gradColor)
		{
			// With a fully transparent background and an opaque foreground, the color's own alpha
			// already measures its position between them.
			if (backgroundColor.A == 0.0f && foregroundColor.A == 1.0f)
			{
				return gradColor.A;
			}
			// Otherwise each channel inverts the blend as (color - background) / (foreground -
			// background); for example, background R 1, foreground R 0 and color R 0.75 give -0.25
			// / -1 = 0.25.
			float deltaRed = foregroundColor.R - backgroundColor.R;
			float deltaGreen = foregroundColor.G - backgroundColor.G;
			float deltaBlue = foregroundColor.B - backgroundColor.B;
			float deltaAlpha = foregroundColor.A - backgroundColor.A;
			float resultAlpha;
			try
			{
				resultAlpha = gradColor.A - backgroundColor.A;
				resultAlpha /= deltaAlpha;
			}
			catch (DivideByZeroException)
			{
				resultAlpha = -999.0f;
			}
			float resultRed;
			try
			{
				resultRed = gradColor.R - backgroundColor.R;
				resultRed /= deltaRed;
			}
			catch (DivideByZeroException)
			{
				resultRed = -999.0f;
			}
			float resultGreen;
			try
			{
				resultGreen = gradColor.G - backgroundColor.G;
				resultGreen /= deltaGreen;
			}
			catch (DivideByZeroException)
			{
				resultGreen = -999.0f;
			}
			float resultBlue;
			try
			{
				resultBlue = gradColor.B - backgroundColor.B;
				resultBlue /= deltaBlue;
			}
			catch (DivideByZeroException)
			{
				resultBlue = -999.0f;
			}
			// A channel where background and foreground agree divides by zero in float arithmetic,
			// and a nonzero numerator then yields infinity; such results are dropped and the
			// largest remaining ratio wins.
			return (from v in new List<float> { resultAlpha, resultBlue, resultRed, resultGreen } where !float.IsInfinity(v) select v).Max();
		}

		public static DYMOColor MigrateColor(DYMOColor origBackgroundColor, DYMOColor origForegroundColor, DYMOColor origColor, DYMOColor newBackgroundColor, DYMOColor newForegroundColor, bool isBarcodeObject = false)
		{
			DYMOColor resultColor = (DYMOColor)origColor.Clone();
			// The checks run in order: a color equal to the old background maps to the new
			// background even for barcodes, and after that the barcode flag sends every other
			// color to the new foreground.
			if (origColor.Equals(origBackgroundColor))
			{
				return newBackgroundColor;
			}
			if (isBarcodeObject)
			{
				return newForegroundColor;
			}
			if (origColor.Equals(origForegroundColor))
			{
				return newForegroundColor;
			}
			// The transparent form of the old foreground maps to the transparent form of the new
			// one.
			if (origColor.Equals(origForegroundColor.GetTransparent()))
			{
				return newForegroundColor.GetTransparent();
			}
			float gradient = ColorUtility.GetGradientValue(origBackgroundColor, origForegroundColor, origColor);
			// On a transparent old background, the color's alpha replaces the computed gradient.
			if (origBackgroundColor.A == 0.0f)
			{
				gradient = origColor.A;
				resultColor = ColorUtility.GetGradientColor(newBackgroundColor, newForegroundColor, gradient);
			}
			else if (newBackgroundColor.A == 0.0f && origBackgroundColor.A != 0.0f)
			{
				// Moving onto a transparent background keeps the new background's color and
				// carries the gradient over as alpha, capped at 1.
				resultColor = newBackgroundColor.Clone() as DYMOColor;
				resultColor.A = Math.Min(gradient, 1.0f);
			}
			else
			{
				resultColor = ColorUtility.GetGradientColor(newBackgroundColor, newForegroundColor, gradient);
			}
			return resultColor;
		}

		public static void MigrateLabelBorder(ILabel<ILayoutManager> label,
			ILabelInfo<IPaperInfo> origInfo,
			ILabelInfo<IPaperInfo> newInfo)
		{
			// Nothing changes when the infos are equal or when both colors are unchanged.
			if (origInfo.Equals(newInfo))
			{
				return;
			}
			if (origInfo.ForegroundColor.Equals(newInfo.ForegroundColor) &&
				origInfo.BackgroundColor.Equals(newInfo.BackgroundColor))
			{
				return;
			}
			// The border must be a solid color brush, because any other brush makes the cast null
			// and the Color access throws.
			label.BorderColor = new DYMOSolidColorBrush(ColorUtility.MigrateColor(origInfo.BackgroundColor, origInfo.ForegroundColor, (label.BorderColor as DYMOSolidColorBrush).Color, newInfo.BackgroundColor, newInfo.ForegroundColor));
		}

		public static void MigrateLabelObject(ILabelObject labelObject,
			ILabelInfo<IPaperInfo> origInfo,
			ILabelInfo<IPaperInfo> newInfo)
		{
			if (origInfo.Equals(newInfo))
			{
				return;
			}
			if (origInfo.ForegroundColor.Equals(newInfo.ForegroundColor) &&
				origInfo.BackgroundColor.Equals(newInfo.BackgroundColor))
			{
				return;
			}
			// Fully transparent background and fill brushes are skipped so they stay transparent,
			// while border and stroke are always migrated.
			if ((labelObject.BackgroundBrush as DYMOSolidColorBrush).Color.A != 0.0f)
			{
				labelObject.BackgroundBrush = new DYMOSolidColorBrush(ColorUtility.MigrateColor(origInfo.BackgroundColor, origInfo.ForegroundColor, (labelObject.BackgroundBrush as DYMOSolidColorBrush).Color, newInfo.BackgroundColor, newInfo.ForegroundColor));
			}
			labelObject.BorderColor = new DYMOSolidColorBrush(ColorUtility.MigrateColor(origInfo.BackgroundColor, origInfo.ForegroundColor, (labelObject.BorderColor as DYMOSolidColorBrush).Color, newInfo.BackgroundColor, newInfo.ForegroundColor));
			if ((labelObject.FillBrush as DYMOSolidColorBrush).Color.A != 0.0f)
			{
				// QR code and barcode objects pass the barcode flag, so their fill becomes the new
				// foreground unless it matched the old background.
				if (labelObject is IQRCodeObject)
				{
					labelObject.FillBrush = new DYMOSolidColorBrush(ColorUtility.MigrateColor(origInfo.BackgroundColor, origInfo.ForegroundColor, (labelObject.FillBrush as DYMOSolidColorBrush).Color, newInfo.BackgroundColor, newInfo.ForegroundColor, true));
				}
				else
				{
					labelObject.FillBrush = new DYMOSolidColorBrush(ColorUtility.MigrateColor(origInfo.BackgroundColor, origInfo.ForegroundColor, (labelObject.FillBrush as DYMOSolidColorBrush).Color, newInfo.BackgroundColor, newInfo.ForegroundColor, labelObject is BarcodeObject));
				}
			}
			labelObject.StrokeBrush = new DYMOSolidColorBrush(ColorUtility.MigrateColor(origInfo.BackgroundColor, origInfo.ForegroundColor, (labelObject.StrokeBrush as DYMOSolidColorBrush).Color, newInfo.BackgroundColor, newInfo.ForegroundColor));
			if (labelObject is ITextObject)
			{
				// Text colors live on each span's font, so every span's brush is migrated
				// separately.
				foreach (TextSpan ts in (labelObject as ITextObject).FormattedText.AllTextSpans)
				{
					DYMOSolidColorBrush newBrush = new DYMOSolidColorBrush(ColorUtility.MigrateColor(origInfo.BackgroundColor, origInfo.ForegroundColor, (ts.FontInformation.FontBrush as DYMOSolidColorBrush).Color, newInfo.BackgroundColor, newInfo.ForegroundColor));
					ts.FontInformation.FontBrush = newBrush;
				}
			}
		}

		public static ILabelInfo<IPaperInfo> GetBWEquivalent(ILabelInfo<IPaperInfo> labelInfo)
		{
			ILabelInfo<IPaperInfo> bwEquivalent;
			// Continuous labels take LabelBlack as foreground here, while the printing variant
			// below uses Black; either way the name gets a BWEquivalent suffix.
			if (labelInfo is ContinuousLabelInfo)
			{
				bwEquivalent = new ContinuousLabelInfo(labelInfo.Name + "BWEquivalent", labelInfo.PaperInfo as IContinuousPaperInfo, DYMOColor.White, DYMOColor.LabelBlack);
			}
			else if (labelInfo is DieCutLabelInfo)
			{
				DieCutLabelInfo dieCutLabelInfo = labelInfo as DieCutLabelInfo;
				bwEquivalent = new DieCutLabelInfo(labelInfo.Name + "BWEquivalent", labelInfo.PaperInfo as IDieCutPaperInfo, DYMOColor.White, DYMOColor.Black, dieCutLabelInfo.DrawCommands, dieCutLabelInfo.Material);
			}
			else
			{
				// Label info types other than continuous and die-cut are rejected.
				throw new NotImplementedException();
			}
			return bwEquivalent;
		}

		public static ILabelInfo<IPaperInfo> GetBWEquivalentForPrinting(ILabelInfo<IPaperInfo> labelInfo)
		{
			ILabelInfo<IPaperInfo> bwEquivalent;
			if (labelInfo is ContinuousLabelInfo)
			{
				bwEquivalent = new ContinuousLabelInfo(labelInfo.Name + "BWEquivalent", labelInfo.PaperInfo as IContinuousPaperInfo, DYMOColor.White, DYMOColor.Black);
			}
			else if (labelInfo is DieCutLabelInfo)
			{
				DieCutLabelInfo dieCutLabelInfo = labelInfo as DieCutLabelInfo;
				// Die-cut infos keep the original's draw commands and material.
				bwEquivalent = new DieCutLabelInfo(labelInfo.Name + "BWEquivalent", labelInfo.PaperInfo as IDieCutPaperInfo, DYMOColor.White, DYMOColor.Black, dieCutLabelInfo.DrawCommands, dieCutLabelInfo.Material);
			}
			else
			{
				throw new NotImplementedException();
			}
			return bwEquivalent;
		}
	}
}
