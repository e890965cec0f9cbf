/*
 * Manages the sheets needed to lay out the data table and creates or caches a SheetVisual for each
 * sheet number. Each sheet may start its data at a chosen sticker index, defaulting to 0. A
 * sheet's first data row is the sum of the used stickers on all earlier sheets. Display sheets are
 * cached and refreshed on every request. Print sheets are built fresh from a cloned SheetInfo, so
 * their stickers share no state with the display sheets. Factory registers the collection with the
 * mediator, and data changes from the mediator raise a NumberOfSheets change.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DYMO.WPFCommon.MVVM;

namespace DYMO.WPFCommon.Controls.SheetLabelViewerControl
{
	public class SheetVisualCollection : BasePropertyNotify, ICloneable
	{
		/// <summary>
		/// Maps a sheet number to its first on-sheet sticker index. Sheets without an entry start
		/// at 0.
		/// </summary>
		Dictionary<int, int> _firstOnSheetCollection = new Dictionary<int, int>();

		private Dictionary<int, SheetVisual> _sheetsForDisplay = new Dictionary<int, SheetVisual>();

		public static SheetVisualCollection Factory(SheetInfo sheetInfo)
		{
			SheetVisualCollection result = new SheetVisualCollection(sheetInfo);
			SheetLabelMediator.Instance.SheetVisualCollection = result;
			return result;
		}

		private SheetVisualCollection(SheetInfo sheetInfo)
		{
			SheetInfo = sheetInfo;
			SheetLabelMediator.Instance.MediatorPropertyChanged +=
				(_, args) =>
				{
					//  A change to the data could trigger a change in the number of pages
					if (args.ChangeType == SheetLabelMediator.EChangeType.Data)
					{
						OnPropertyChanged("NumberOfSheets");
					}
				};
		}

		protected SheetInfo SheetInfo { get; set; }

		public void FirstOnSheet(int sheetIndex, int firstIndex)
		{
			_firstOnSheetCollection[sheetIndex] = firstIndex;
			// Setting the value also creates the display sheet if needed and pushes the new
			// indices to it.
			UpdateSheetDetails(SheetForDisplay(sheetIndex), sheetIndex);
		}

		public int FirstOnSheet(int sheetIndex)
		{
			int result = 0;
			if (_firstOnSheetCollection.Keys.Contains(sheetIndex))
			{
				result = _firstOnSheetCollection[sheetIndex];
			}
			return result;
		}

		/// <summary>
		/// Get the starting row index for the page.
		/// </summary>
		private int FirstDataRowOnSheet(int sheetIndex)
		{
			int result = 0;
			for (int index = 0; index < sheetIndex; index++)
			{
				// Example with 30 stickers per sheet and sheet 0 starting at sticker 5: sheet 0
				// uses 25 stickers, so sheet 1's first data row is 25.
				result += SheetInfo.Count - FirstOnSheet(index);
			}
			return result;
		}

		/// <summary>
		/// returns the SheetVisual for the sheetNumber. Creates if it doesn't exist.
		/// Intended for display only.
		/// </summary>
		public ISheetVisual SheetForDisplay(int sheetNumber)
		{
			SheetVisual sheet;
			if (_sheetsForDisplay.Keys.Contains(sheetNumber))
			{
				sheet = _sheetsForDisplay[sheetNumber];
				UpdateSheetDetails(sheet, sheetNumber);
			}
			else
			{
				sheet = (SheetVisual)InternalSheetForDisplay(sheetNumber);
			}
			// An existing sheet is refreshed before it is returned, because starting indices on
			// earlier sheets may have changed its first data row.
			_sheetsForDisplay[sheetNumber] = sheet;
			return sheet;
		}

		/// <summary>
		/// returns the SheetVisual for the sheetNumber. Never cached.
		/// Intended for print only.
		/// </summary>
		public ISheetVisual SheetForPrint(int sheetNumber)
		{
			var result = InternalSheetForPrint(sheetNumber);
			result.PrepareToPrint();
			return result;
		}

		/// <summary>
		/// returns a new SheetVisual for the sheetNumber
		/// </summary>
		private ISheetVisual InternalSheetForDisplay(int sheetNumber)
		{
			return CreateNewSheet(sheetNumber, SheetInfo);
		}

		/// <summary>
		/// For Print, we need a new Sheet each time we call this
		/// </summary>
		private ISheetVisual InternalSheetForPrint(int sheetNumber)
		{
			// The clone gives the print sheet its own StickerInfo objects, so assigning rows for
			// printing does not alter the display sheets.
			return CreateNewSheet(sheetNumber, (SheetInfo)SheetInfo.Clone());
		}

		private ISheetVisual CreateNewSheet(int sheetNumber, SheetInfo sheetInfo)
		{
			SheetVisual sheet = new SheetVisual(sheetInfo);
			UpdateSheetDetails(sheet, sheetNumber);
			return sheet;
		}

		private void UpdateSheetDetails(ISheetVisual sheet, int sheetNumber)
		{
			((SheetVisual)sheet).FirstOnSheetIndex = FirstOnSheet(sheetNumber);
			((SheetVisual)sheet).FirstDataRowIndex = FirstDataRowOnSheet(sheetNumber);
		}

		public int SheetNumberForDataRowIndex(int dataRowIndex)
		{
			int result = 0; 
			// A row index greater than the row count returns sheet 0 without searching.
			if (dataRowIndex > SheetLabelMediator.Instance.DataTable.Rows.Count)
			{
				return result;
			}
			SheetCalcs(out result, dataRowIndex);
			return result;
		}

		public int NumberOfSheets
		{
			get
			{
				int ignoreForNow;
				return SheetCalcs(out ignoreForNow, 0);
			}
		}

		/// <summary>
		/// Adds each sheet's usable stickers until the running total reaches the row count, and
		/// returns how many sheets that took. With no rows the result is 0. Example with 40 rows,
		/// 30 stickers and sheet 0 starting at 5: sheet 0 covers 0 to 25 and sheet 1 covers 25 to
		/// 55, so the result is 2. Row 25 matches both ranges, and the later sheet, 1, is kept.
		/// </summary>
		private int SheetCalcs(out int sheetNumberForDataRowIndex, int dataRowIndex)
		{
			int rows = SheetLabelMediator.Instance.DataTable.Rows.Count;
			sheetNumberForDataRowIndex = 0;
			int number_of_stickers = 0;
			int sheetNumber = 0;
			int lastNumberOfStickers = 0;
			while (number_of_stickers < rows)
			{
				lastNumberOfStickers = number_of_stickers;
				number_of_stickers += SheetInfo.Count - FirstOnSheet(sheetNumber);
				if ((lastNumberOfStickers <= dataRowIndex) && (number_of_stickers >= dataRowIndex))
				{
					sheetNumberForDataRowIndex = sheetNumber;
				}
				sheetNumber++;
			}
			return sheetNumber;
		}

		public object Clone()
		{
			// Factory also registers the clone with the mediator, replacing the current collection
			// there. Copying each start index through FirstOnSheet builds a display sheet for each
			// copied key.
			SheetVisualCollection result = SheetVisualCollection.Factory(SheetInfo);
			foreach (int key in _firstOnSheetCollection.Keys)
			{
				result.FirstOnSheet(key, _firstOnSheetCollection[key]);
			}
			return result;
		}
	}
}
