/*
 * Represents one printed or displayed sheet of stickers and keeps a cached DrawingVisual per
 * sticker. Two strategies each lazily hold a SheetRenderer, one for Normal mode and one for
 * SetStartingPoint mode. The SheetRenderer property always returns the current strategy's
 * renderer, so every query and update goes to the active mode. Both renderers are built from the
 * same SheetInfo and so share the same StickerInfo objects. Data row and on-sheet assignments
 * therefore apply to both. A sticker is redrawn only when it is on screen and dirty. Otherwise its
 * cached visual is reused.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace DYMO.WPFCommon.Controls.SheetLabelViewerControl
{
	public class MouseOverStickerEventArgs : EventArgs
	{
		public MouseOverStickerEventArgs(StickerInfo stickerInfo, Point location)
		{
			StickerInfo = stickerInfo;
			MouseLocationOnSticker = location;
		}

		public StickerInfo StickerInfo { get; private set; }
		public Point MouseLocationOnSticker { get; private set; }
	}

	/// <summary>
	/// This visual drawn by a DrawingContext, and keeps track of the position and dimension of each label.
	/// </summary>
	public class SheetVisual : DispatcherObject, ISheetVisual
	{
		private EventHandler<EventArgs> _sheetChanged;

		private int _firstOnSheet;
		private int _firstDataRow;
		private Size _size = new Size(816.0, 1056.0); // 8.5 * 96 x 11 * 96
		/// <summary>
		/// Cache of the last drawing per renderer. DrawingVisuals fills it when a dirty sticker is
		/// redrawn and reads it for clean ones.
		/// </summary>
		Dictionary<StickerRenderer, TaggedDrawingVisual> _drawingVisuals = new Dictionary<StickerRenderer,TaggedDrawingVisual>();

		internal SheetVisual(SheetInfo sheetInfo)
		{
			// Both strategies are created before SetMode, which needs Strategy set to pick a
			// renderer.
			NormalStrategy = new NormalStrategy(sheetInfo);
			SelectStartingPointStrategy = new SelectStartingPointStrategy(sheetInfo);
			SetMode(ERenderingMode.Normal);
		}

		internal ISheetStrategy Strategy { get; set; }

		internal ISheetStrategy NormalStrategy { get; set; }

		internal ISheetStrategy SelectStartingPointStrategy { get; set; }

		protected DrawingVisual SheetLabelDrawing(DrawingVisual dvMain)
		{
			foreach (TaggedDrawingVisual visual in DrawingVisuals)
			{
				// A WPF visual can have only one parent, so each cached visual is detached from
				// any earlier container before it is added to dvMain.
				var previousParent = VisualTreeHelper.GetParent(visual) as ContainerVisual;
				if (previousParent != null)
				{
					previousParent.Children.Remove(visual);
				}
				dvMain.Children.Add(visual);
			}
			return dvMain;
		}

		public void MakeStickerActive(StickerInfo info)
		{
			foreach (var renderer in SheetRenderer)
			{
				// StickerInfo.Equals compares location and size, so at most one sticker on the
				// sheet matches. Passing null deactivates every sticker.
				if (renderer.StickerInfo.Equals(info))
				{
					if (!renderer.Active)
					{
						renderer.Active = true;
					}
				}
				else
				{
					if (renderer.Active)
					{
						renderer.Active = false;
					}
				}
			}
		}

		public void MakeStickerHovered(StickerInfo info)
		{
			foreach (var renderer in SheetRenderer)
			{
				if (renderer.StickerInfo.Equals(info))
				{
					if (!renderer.Hovered)
					{
						renderer.Hovered = true;
						// Hovering over a sticker without data shows the add-row icon on it and on
						// all earlier stickers without data. Hovering over a sticker with data
						// hides every icon.
						if (renderer.StickerInfo.DataRowNumber < 0)
						{
							ShowAddDataRowIcons(renderer);
						}
						else
						{
							ShowAddDataRowIcons(null);
						}
					}
				}
				else
				{
					if (renderer.Hovered)
					{
						renderer.Hovered = false;
					}
				}
			}
			// A null info hovers nothing, so the icons are hidden as well.
			if (info == null)
			{
				ShowAddDataRowIcons(null);
			}
		}

		/// <summary>
		/// Displays the 'Add DataRow' icon.
		/// </summary>
		/// <param name="renderer">May be null. If not, then the add data row 
		/// icon should be shown for all renderers before the supplied one</param>
		protected void ShowAddDataRowIcons(StickerRenderer renderer)
		{
			int rendererIndex = -1;
			if (renderer != null)
			{
				rendererIndex = SheetRenderer.IndexOf(renderer);
			}
			for (int index = 0; index < SheetRenderer.Count; index++)
			{
				StickerRenderer r = SheetRenderer[index];
			
				// Example: if the renderer is at index 4, stickers 0 to 4 with a negative
				// DataRowNumber show the icon and all others hide it. A null renderer gives index
				// -1, which hides every icon.
				if ((index <= rendererIndex) && (r.StickerInfo.DataRowNumber < 0))
				{
					if (!r.AddRowVisible)
					{
						r.AddRowVisible = true;
					}
				}
				else
				{
					if (r.AddRowVisible)
					{
						r.AddRowVisible = false;
					}
				}
			}
		}

		public ERenderingMode RenderingMode
		{
			get
			{
				if (Strategy.Equals(NormalStrategy))
				{
					return ERenderingMode.Normal;
				}
				return ERenderingMode.SetStartingPoint; 
			}
			set
			{
				SetMode(value);
			}
		}

		private void SetMode(ERenderingMode mode)
		{
			switch (mode)
			{
				case ERenderingMode.Normal:
					Strategy = NormalStrategy;
					break;
				case ERenderingMode.SetStartingPoint:
					Strategy = SelectStartingPointStrategy;
					break;
			}
			// The stored visible rectangle is applied again so the newly active renderer's
			// IsOnScreen flags match the current view.
			SetVisibleRectangle(VisibleRect);
		}

		public StickerInfo StickerAtLocation(Point pLoc)
		{
			StickerInfo result = null;
			foreach(StickerRenderer renderer in SheetRenderer)
			{
				// Rects are in sheet coordinates. When a point lies on a shared edge, the earliest
				// sticker in sheet order wins. The result is null if no sticker contains the
				// point.
				if (renderer.StickerInfo.Rect.Contains(pLoc))
				{
					result = renderer.StickerInfo;
					break;
				}
			}
			return result;
		}
		
		public StickerInfo StickerAtIndex(int index)
		{
			// Uses the List indexer, so an index outside 0 to Count - 1 throws.
			return SheetRenderer[index].StickerInfo;
		}

		public StickerInfo StickerForDataRowIndex(int dataRowIndex)
		{
			StickerInfo result = null;
			foreach (StickerRenderer renderer in SheetRenderer)
			{
				// Returns the first sticker with that row number, or null if there is none.
				if (renderer.StickerInfo.DataRowNumber == dataRowIndex)
				{
					result = renderer.StickerInfo;
					break;
				}
			}
			return result;
		}

		private Rect VisibleRect { get; set; }

		/// <returns>true if there's at least one new sticker</returns>
		public bool SetVisibleRectangle(Rect value)
		{
			VisibleRect = value;
			bool has_new_visible_sticker = false;
			foreach (StickerRenderer renderer in SheetRenderer)
			{
				// The result is true only when a sticker moves from off screen to on screen. The
				// caller uses this to decide whether new visuals must be drawn.
				bool prev_value = renderer.IsOnScreen;
				renderer.IsOnScreen = renderer.StickerInfo.Rect.IntersectsWith(value);
				if (renderer.IsOnScreen != prev_value && renderer.IsOnScreen)
				{
					has_new_visible_sticker = true;
				}
			}
			return has_new_visible_sticker;
		}

		public void PrepareToPrint()
		{
			foreach (StickerRenderer renderer in SheetRenderer)
			{
				// Marking every sticker on screen makes DrawingVisuals render the whole sheet, not
				// just the visible part.
				renderer.IsOnScreen = true;
				renderer.RenderingManager.PrepareToPrint();
			}
		}

		public event EventHandler<EventArgs> SheetChanged
		{
			add { _sheetChanged += value; }
			remove { _sheetChanged -= value; }
		}

		private void OnSheetChanged()
		{
			if (_sheetChanged == null)
				return;

			_sheetChanged(this, EventArgs.Empty);
		}

		public Size SheetSize
		{
			get
			{
				return _size;
			}
		}

		public SheetRenderer SheetRenderer
		{
			get
			{
				return Strategy.SheetRenderer;
			}
		}

		public int FirstOnSheetIndex
		{
			get { return _firstOnSheet; }
			set
			{
				// Assignment immediately refreshes the stickers' data rows and raises SheetChanged
				// if any sticker became dirty.
				_firstOnSheet = value;
				SetStickerDetails();
			}
		}

		internal int FirstDataRowIndex
		{
			get { return _firstDataRow; }
			set
			{
				_firstDataRow = value;
				SetStickerDetails();
			}
		}

		public void SetStickerDetails()
		{
			if(SheetRenderer.SetStickerDetails(FirstDataRowIndex, FirstOnSheetIndex))
			{
				OnSheetChanged();
			}
		}

		public IEnumerable<TaggedDrawingVisual> DrawingVisuals
		{
			get
			{
				var result = new List<TaggedDrawingVisual>();
				foreach (var renderer in SheetRenderer)
				{
					if(renderer.IsOnScreen)
					{

						TaggedDrawingVisual dv = null;
						// A sticker starts dirty and is marked dirty by data, mediator or layer
						// visibility changes. So a clean on-screen renderer always has an entry in
						// _drawingVisuals.
						if (renderer.IsDirty)
						{
							dv = new TaggedDrawingVisual { Tag = renderer };
							DrawingContext drc = dv.RenderOpen();
							Point loc = renderer.StickerInfo.Location;
							// The layers draw in sticker-local coordinates, and this transform
							// places them at the sticker's location on the sheet.
							TranslateTransform translate = new TranslateTransform(loc.X, loc.Y);
							drc.PushTransform(translate);
							try
							{
								renderer.RenderingManager.Render(drc);
								// The dirty flag is cleared only after a successful render. If
								// Render throws, the sticker stays dirty and is retried.
								renderer.IsDirty = false;
							}
							finally
							{
								drc.Close();
							}
							_drawingVisuals[renderer] = dv;
						}
						else
						{
							dv = _drawingVisuals[renderer];
						}
						result.Add(dv);
					}
				}
				return result;
			}
		}


		public DrawingVisual SheetLabelDrawing()
		{
			DrawingVisual dvMain = new DrawingVisual();
			return SheetLabelDrawing(dvMain);
		}
	}

	internal class NormalStrategy : ISheetStrategy
	{
		SheetRenderer _renderer;

		public NormalStrategy(SheetInfo sheetInfo)
		{
			SheetInfo = sheetInfo;
		}

		private SheetInfo SheetInfo { get; set; }

		/// <summary>
		/// Created on first access and kept for the life of the strategy.
		/// </summary>
		public SheetRenderer SheetRenderer
		{
			get
			{
				if (_renderer == null)
				{
					_renderer = new SheetRenderer(SheetInfo, ERenderingMode.Normal);
				}
				return _renderer;
			}
		}
	}

	internal class SelectStartingPointStrategy : ISheetStrategy
	{
		SheetRenderer _renderer = null;

		public SelectStartingPointStrategy(SheetInfo sheetInfo)
		{
			SheetInfo = sheetInfo;
		}

		private SheetInfo SheetInfo { get; set; }

		public SheetRenderer SheetRenderer
		{
			get
			{
				if (_renderer == null)
				{
					_renderer = new SheetRenderer(SheetInfo, ERenderingMode.SetStartingPoint);
				}
				return _renderer;
			}
		}
	}

	public class TaggedDrawingVisual : DrawingVisual
	{
		public object Tag
		{
			get;
			set;
		}

		/// <summary>
		/// The visual reports a hit for any point or geometry it is asked about, without testing
		/// its drawn content.
		/// </summary>
		protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
		{
			return new PointHitTestResult(this, hitTestParameters.HitPoint);
		}

		protected override GeometryHitTestResult HitTestCore(GeometryHitTestParameters hitTestParameters)
		{
			return new GeometryHitTestResult(this, IntersectionDetail.NotCalculated);
		}
	}
}
