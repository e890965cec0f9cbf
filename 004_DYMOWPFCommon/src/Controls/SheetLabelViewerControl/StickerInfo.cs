/*
 * Describes one sticker on a sheet: its placement and size in DIPs, its background number, and two
 * mutable fields, DataRowNumber and IsOnSheet. The two mutable fields raise StickerInfoChanged
 * only when their value actually changes. Renderers listen for that event to mark themselves
 * dirty. Equality depends only on location and size. Two sticker objects for the same grid cell
 * are therefore equal, which lets the renderers find the matching sticker across modes.
 */
using System;
using System.Windows;

namespace DYMO.WPFCommon.Controls.SheetLabelViewerControl
{
	public class StickerInfo : ICloneable
	{
		public StickerInfo(Point location, Point labelContentsOffset, double width, double height, double transparentHeigth, int backgroundNumber)
			: this()
		{
			Location = location;
			LabelContentsOffset = labelContentsOffset;
			Width = width;
			Height = height;
			TransparentHeight = transparentHeigth;
			BackgroundNumber = backgroundNumber;
		}

		/// <summary>
		/// _isOnSheet starts false, so this assignment goes through the setter and changes it to
		/// true. No handler can be attached yet.
		/// </summary>
		protected StickerInfo()
		{
			IsOnSheet = true;
		}

		public Point LabelContentsOffset { get; protected set; }

		public Point Location { get; protected set; }

		public double Width { get; protected set; }
		public double Height { get; protected set; }
		public double TransparentHeight { get; protected set; }
		public string Description { get; protected set; }
		public int BackgroundNumber { get; protected set; }

		/// <summary>
		/// The rectangle of this sticker on the sheet
		/// </summary>
		public Rect Rect
		{
			get
			{
				if (!_rect.HasValue)
				{
					// Computed on first read and then reused. It stays correct because Location,
					// Width and Height are set only during construction or in the Clone
					// initializer.
					_rect = new Rect(Location, new Size(Width, Height));
				}
				return _rect.Value;
			}
		}
		private Rect? _rect = null;

		public event EventHandler<StickerInfoChangedEventArgs> StickerInfoChanged;

		private int _dataRowNumber;
		/// <summary>
		/// The number of the corresponding data row in the database.
		/// </summary>
		public int DataRowNumber
		{
			get { return _dataRowNumber; }
			set
			{
				// Assigning the current value again raises nothing, so repeated SetStickerDetails
				// calls dirty only the stickers that actually changed.
				if (value != _dataRowNumber)
				{
					_dataRowNumber = value;
					OnStickerInfoChanged(EStickerChangeType.DataRowIndex);
				}
			}
		}

		private bool _isOnSheet;
		/// <summary>
		/// True if this sticker in one of the stickers that can have data on this sheet. Otherwise, it is 'before' the first sticker that has data.
		/// </summary>
		public bool IsOnSheet
		{
			get { return _isOnSheet; }
			set
			{
				if (value != _isOnSheet)
				{
					_isOnSheet = value;
					OnStickerInfoChanged(EStickerChangeType.IsOnSheet);
				}
			}
		}

		private void OnStickerInfoChanged(EStickerChangeType changeType)
		{
			if (StickerInfoChanged == null)
			{
				return;
			}
			StickerInfoChangedEventArgs args = new StickerInfoChangedEventArgs(changeType);
			StickerInfoChanged(this, args);
		}

		public override bool Equals(object obj)
		{
			bool result = false;
			StickerInfo info = obj as StickerInfo;
			if (info != null)
			{
				if (info.Location.Equals(Location))
				{
					if (info.Width.Equals(Width))
					{
						if (info.Height.Equals(Height))
						{
							result = true;
						}
					}
				}
			}
			return result;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#region ICloneable Members

		public object Clone()
		{
			// The clone is a new object with no StickerInfoChanged subscribers and no cached Rect.
			// Only the properties listed here are copied.
			return new StickerInfo
			{
				Location = Location,
				Width = Width,
				Height = Height,
				Description = Description,
				BackgroundNumber = BackgroundNumber,
				DataRowNumber = DataRowNumber,
				IsOnSheet = IsOnSheet
			};
		}

		#endregion
	}

	public class StickerInfoChangedEventArgs : EventArgs
	{
		public StickerInfoChangedEventArgs(EStickerChangeType changeType)
		{
			ChangeType = changeType;
		}

		public EStickerChangeType ChangeType { get; protected set; }

	}
}
