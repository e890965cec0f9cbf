/*
 * Turns a sheet consumable's twip measurements into a grid of StickerInfo objects in
 * device-independent pixels. Stickers are added row by row. Each sticker's location is the sheet
 * offset plus its column and row times the cell size. Every sticker gets a 1-based background
 * number in that same order and shares one label-contents offset. The list order is the sticker
 * index used by the renderers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DYMO.Common;
using DYMO.CALROREX.Runtime;

namespace DYMO.WPFCommon.Controls.SheetLabelViewerControl
{
	public class SheetInfo : List<StickerInfo>, ICloneable
	{
		/// <summary>
		/// Label-contents offset inside each sticker, in English units, converted to DIPs in the
		/// constructor.
		/// </summary>
		private const double OFFSETX = 1.5;
		private const double OFFSETY = 2.5;

		public SheetInfo(SheetConsumable consumable)
		{
			SheetConsumable = consumable;
			SheetSize = new Size(LengthConverters.TwipsToDips(consumable.Dimensions.Width), LengthConverters.TwipsToDips(consumable.Dimensions.Height));

			int row_and_column_count = 0;

			double offx_dips = LengthConverters.TwipsToDips(consumable.OffX);
			double offy_dips = LengthConverters.TwipsToDips(consumable.OffY);
			double cell_height_dips = LengthConverters.TwipsToDips(consumable.CellHeight);
			double cell_width_dips = LengthConverters.TwipsToDips(consumable.CellWidth);
			// The consumable's overlap becomes each sticker's TransparentHeight.
			double overlap_dips = LengthConverters.TwipsToDips(consumable.Overlap);
			double offset_x_dips = LengthConverters.ToDIPS(OFFSETX, MeasureUnits.English);
			double offset_y_dips = LengthConverters.ToDIPS(OFFSETY, MeasureUnits.English);

			Point labelContentsOffset = new Point(offset_x_dips, offset_y_dips);
			for (int row = 0; row < consumable.Rows; row++)
			{
				for (int column = 0; column < consumable.Columns; column++)
				{
					// The counter is incremented before use, so numbering starts at 1. With 3
					// columns, row 1 column 0 gets number 4.
					row_and_column_count++;
					Point location = new Point(offx_dips + column * cell_width_dips,
												offy_dips + row * cell_height_dips);
					StickerInfo info = new StickerInfo(location, labelContentsOffset, cell_width_dips,
														cell_height_dips, overlap_dips, row_and_column_count);
					Add(info);
				}
			}
		}

		private SheetConsumable SheetConsumable { get; set; }

		public Size SheetSize { get; private set; }

		#region ICloneable Members

		/// <summary>
		/// Rebuilds the grid from the consumable rather than copying the stickers. The clone's
		/// StickerInfo objects are new and carry default data state and no event subscribers.
		/// </summary>
		public object Clone()
		{
			return new SheetInfo(SheetConsumable);
		}


		#endregion
	}
}
