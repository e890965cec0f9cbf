/*
 * Helpers that turn runs of encoded widths into measured lengths and filled rectangles, and that
 * transpose module matrices.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI.Barcode
{
	internal static class ExtensionMethods
	{
		internal static int[] Slice(this int[] data, int start, int length)
		{
			var retVal = new int[length];
			// Array.Copy throws if start plus length runs past the end of data.
			Array.Copy(data, start, retVal, 0, length);

			return retVal;
		}

		internal static float BaseUnitSum(this int[] data, int start, int length, float baseUnit)
		{
			// Signs are dropped with Math.Abs, so negative entries still count as width: [3, -2,
			// 1, -1] with baseUnit 0.5 gives 7 × 0.5 = 3.5.
			return data.Slice(start, length).Sum(s => Math.Abs(s)) * baseUnit;
		}

		internal static async Task DrawBar(
			this IDrawingContext dc,
			float x,
			float y,
			float width,
			float height,
			IDYMOBrush brush)
		{
			// Save and Restore are paired around the translation; the rectangle is drawn at the
			// translated origin with a transparent zero-width outline and no antialiasing.
			await dc.Save();
			await dc.Translate(x, y);
			await dc.DrawShapeRaw(
				new ShapeDrawingParameters(
					EShapeType.Rectangle,
					brush,
					Brushes.Transparent,
					0.0f,
					new DYMOSize(width, height),
					EDashPattern.SolidLine)
				{
					IsAntialiased = false
				});
			await dc.Restore();
		}

		internal static async Task DrawSpace(
			this IDrawingContext dc,
			float x,
			float y,
			float width,
			float height,
			IDYMOBrush brush)
		{
			await dc.Save();
			await dc.Translate(x, y);
			// Same drawing steps as DrawBar; only the brush argument decides the fill.
			await dc.DrawShapeRaw(
				new ShapeDrawingParameters(
					EShapeType.Rectangle,
					brush,
					Brushes.Transparent,
					0.0f,
					new DYMOSize(width, height),
					EDashPattern.SolidLine)
				{
					IsAntialiased = false
				});
			await dc.Restore();
		}

		internal static T[,] Transpose2DArray<T>(this T[,] originalArray)
		{
			int originalRows = originalArray.GetLength(0);
			int originalCols = originalArray.GetLength(1);

			T[,] transposedArray = new T[originalCols, originalRows];

			for (int row = 0; row < originalRows; row++)
			{
				for (int col = 0; col < originalCols; col++)
				{
					// A 2×3 input becomes 3×2, with element [r, c] moved to [c, r].
					transposedArray[col, row] = originalArray[row, col];
				}
			}
			return transposedArray;
		}
	}
}
