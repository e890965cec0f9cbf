/*
 * Draws a sticker's background number, its 1-based position on the sheet, centred near the bottom
 * of the sticker. The layer is hidden at creation. It becomes visible only for stickers that are
 * not on the sheet, which is the reverse of the label content layer.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using DYMO.Common;

namespace DYMO.WPFCommon.Controls.SheetLabelViewerControl
{
	public class BackgroundRenderingLayer : BaseRenderingLayer, IRenderingLayer, ICloneable
	{
		public static string NAME = "Sticker Number";

		public BackgroundRenderingLayer(ERenderingMode mode)
		{
			RenderingMode = mode;
			Name = NAME;
			IsVisible = false;
		}

		protected ERenderingMode RenderingMode { get; set; }

		/// <summary>
		/// In Normal mode the base class decides whether and how to draw. Every other mode draws
		/// the number directly through RenderDetails.
		/// </summary>
		public override void Render(DrawingContext dc)
		{
			switch (RenderingMode)
			{
				case ERenderingMode.Normal:
					base.Render(dc);
					break;
				default:
					RenderDetails(dc);
					break;
			}
		}

		protected override void RenderDetails(DrawingContext dc)
		{
			// The number is drawn in Arial at 26.6 DIPs with ContentToBackgroundBrush, using the
			// current thread's culture.
			FormattedText ft = new FormattedText(StickerInfo.BackgroundNumber.ToString(), Thread.CurrentThread.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Arial"), 26.6, ContentToBackgroundBrush);
			// X centres the text, since the left offset is (Width - text width) / 2. Y starts
			// where the overlap strip begins (Height - TransparentHeight) and adds a 3-unit gap in
			// English measure.
			Point p = new Point((StickerInfo.Width - ft.Width) / 2, StickerInfo.Height - StickerInfo.TransparentHeight + LengthConverters.ToDIPS(3, MeasureUnits.English));
			dc.DrawText(ft, p);
		}

		protected override void StickerInfo_IsOnSheetChanged(object sender, EventArgs e)
		{
			IsVisible = !StickerInfo.IsOnSheet;
		}

		#region ICloneable Members

		public object Clone()
		{
			BackgroundRenderingLayer result = new BackgroundRenderingLayer(RenderingMode);
			CloneHelper(result);
			return result;
		}

		#endregion
	}
}
