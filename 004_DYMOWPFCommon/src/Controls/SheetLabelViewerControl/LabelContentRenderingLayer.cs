/*
 * Draws one sticker's label content. It fills the shared label with the sticker's data row and
 * renders it at the sticker's contents offset. In starting-point selection mode it draws a
 * highlight outline instead. The label, data table and data mappings come from the
 * SheetLabelMediator singleton, so every sticker renders through the same Label object. The layer
 * starts visible and follows the sticker's IsOnSheet flag.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Media;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.Controls.SheetLabelViewerControl
{
	public class LabelContentRenderingLayer : BaseRenderingLayer, IRenderingLayer, ICloneable
	{
		public static string NAME = "LabelContent";

		/// <summary>
		/// Rendering resolution of 96 by 96. Clone copies it to the new layer.
		/// </summary>
		protected Resolution _resolution = new Resolution(96, 96);

		public LabelContentRenderingLayer(ERenderingMode mode)
		{
			RenderingMode = mode;
			Name = NAME;
			IsVisible = true;
		}

		protected ERenderingMode RenderingMode { get; set; }

		protected Label Label
		{
			get
			{
				return SheetLabelMediator.Instance.Label;
			}
		}

		protected DataTable DataTable
		{
			get
			{
				return SheetLabelMediator.Instance.DataTable;
			}
		}

		#region BaseRenderingLayer

		protected override void RenderDetails(DrawingContext dc)
		{
			// A negative DataRowNumber means the sticker has no data row, either before the first
			// sticker on the sheet or past the end of the table. Such stickers get no content and
			// no outline.
			if(StickerInfo.DataRowNumber >= 0 )
			{
				switch (RenderingMode)
				{
					case ERenderingMode.Normal:
						{
							// Mapping has to come before Label.Render because the Label is shared.
							// Each sticker overwrites its fields with its own row just before it
							// is drawn.
							DataMappingHelper.MapData(Label, DataTable.Rows[StickerInfo.DataRowNumber], SheetLabelMediator.Instance.DataMappings, false);

							Point o = StickerInfo.LabelContentsOffset;
							TranslateTransform translate = new TranslateTransform(o.X, StickerInfo.LabelContentsOffset.Y);
							// The translation moves the label by LabelContentsOffset inside the
							// sticker. dc.Pop must balance it, or later drawing on this context
							// would stay shifted.
							dc.PushTransform(translate);
							LabelRenderParams renderParams = new LabelRenderParams(dc, false, null, _resolution, FlowDirection.LeftToRight);
							Label.Render(renderParams);
							dc.Pop();
						}
						break;
					case ERenderingMode.SetStartingPoint:
						{
							var pen = new Pen(HighlightBrush, 2);
							// The rectangle is in sticker-local coordinates starting at (0,0), and
							// the 2-DIP pen traces the sticker's full width and height.
							Rect r = new Rect(new Size(StickerInfo.Width, StickerInfo.Height));
							dc.DrawRectangle(null, pen, r);
						}
						break;
				}
			}
		}

		protected override void StickerInfo_IsOnSheetChanged(object sender, EventArgs e)
		{
			IsVisible = StickerInfo.IsOnSheet;
		}

		#endregion

		#region ICloneable Members

		public object Clone()
		{
			var result = new LabelContentRenderingLayer(RenderingMode) { _resolution = _resolution };
			CloneHelper(result);
			return result;
		}

		#endregion
	}
}
