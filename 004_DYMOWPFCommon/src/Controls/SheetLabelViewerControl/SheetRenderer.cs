/*
 * Holds one StickerRenderer per sticker of a SheetInfo, in the sheet's order, for one rendering
 * mode. Each renderer gets its own clone of a prototype RenderingLayerManager that is built once
 * for the mode. SetStickerDetails then spreads the sheet's first on-sheet sticker and first data
 * row across the stickers.
 */
using System.Collections.Generic;
using System.Windows;

namespace DYMO.WPFCommon.Controls.SheetLabelViewerControl
{
	public class SheetRenderer : List<StickerRenderer>
	{
		public SheetRenderer(SheetInfo sheetInfo, ERenderingMode mode)
		{
			// RenderingMode must be set before the loop, because Add builds the prototype manager
			// from it on first use.
			RenderingMode = mode;
			SheetInfo = sheetInfo;

			foreach (StickerInfo info in sheetInfo)
			{
				Add(info);
			}
		}

		protected ERenderingMode RenderingMode { get; set; }

		protected void Add(StickerInfo info)
		{
			StickerRenderer newItem = new StickerRenderer(info);
			// Each sticker needs its own manager clone, because the manager is bound to one
			// StickerInfo and carries per-sticker layer visibility.
			RenderingLayerManager manager = (RenderingLayerManager)RenderingManager.Clone();
			newItem.RenderingManager = manager;
			base.Add(newItem);
		}

		private SheetInfo SheetInfo { get; set; }

		public Size SheetSize
		{
			get
			{
				return SheetInfo.SheetSize;
			}
		}

		protected RenderingLayerManager _renderingManager;
		protected RenderingLayerManager RenderingManager
		{
			get
			{
				if (_renderingManager == null)
				{
					_renderingManager = RenderingLayerManager.Factory(RenderingMode);
				}
				return _renderingManager;
			}
		}

		/// <summary>
		/// This assigns the data row index and the is-on-sheet properties
		/// </summary>
		/// <returns>true if at least one sticker has been modified</returns>
		public bool SetStickerDetails(int firstDataRowIndex, int firstOnSheetIndex)
		{
			bool at_least_one_sticker_modified = false;
			int sticker_index = 0;
			int data_row_index = 0;
			// Assigns data rows in order. Stickers before firstOnSheetIndex get -999, and each
			// later sticker takes the next row. Example with 5 rows, firstDataRowIndex 3 and
			// firstOnSheetIndex 2: stickers 0 and 1 get -999, sticker 2 gets 3, sticker 3 gets 4,
			// sticker 4 gets -5.
			int last_row_index = SheetLabelMediator.Instance.DataTable.Rows.Count;
			foreach(StickerRenderer stickerRenderer in this)
			{
				StickerInfo info = stickerRenderer.StickerInfo;
				if (sticker_index < firstOnSheetIndex)
				{
					info.IsOnSheet = false;
					info.DataRowNumber = -999;
				}
				else
				{
					info.IsOnSheet = true;
					int this_value = firstDataRowIndex + data_row_index;
					if (this_value > last_row_index - 1)
					{
						// A row past the end is stored negated to mark that it has no data. Zero
						// cannot be negated to a negative value, so it becomes -1.
						this_value = this_value == 0 ? -1 : -this_value;
					}
					info.DataRowNumber = this_value;
					data_row_index++;
				}
				// IsDirty is set by the StickerInfoChanged handler. The result is also true if a
				// sticker was already dirty before this call.
				if (stickerRenderer.IsDirty)
				{
					at_least_one_sticker_modified = true;
				}
				sticker_index++;
			}
			return at_least_one_sticker_modified;
		}
	}
}
