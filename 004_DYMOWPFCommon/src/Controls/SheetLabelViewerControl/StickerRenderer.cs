using System;

namespace DYMO.WPFCommon.Controls.SheetLabelViewerControl
{
	/// <summary>
	/// Couples one StickerInfo with a RenderingLayerManager and tracks whether the sticker is on
	/// screen and whether its cached drawing is stale. Changes to the sticker, to the mediator or
	/// to layer visibility set IsDirty, and SheetVisual clears it after redrawing. The Active,
	/// Hovered and AddRowVisible properties pass through to visibility flags on optional layers of
	/// the manager.
	/// </summary>
	public class StickerRenderer
	{
		public StickerRenderer(StickerInfo stickerInfo)
		{
			StickerInfo = stickerInfo;
			IsOnScreen = false;
			// A new renderer starts dirty, so it is drawn the first time it comes on screen.
			IsDirty = true;
			
			StickerInfo.StickerInfoChanged += (_, __) => IsDirty = true;
			// Any mediator change, such as to data or label, marks every sticker for redraw.
			SheetLabelMediator.Instance.MediatorPropertyChanged += (o, a) => IsDirty = true;
		}

		private bool _isOnScreen;
		public bool IsOnScreen
		{
			get
			{
				return _isOnScreen;
			}
			set
			{
				_isOnScreen = value;
			}
		}

		private bool _isDirty;
		public bool IsDirty
		{
			get
			{
				return _isDirty;
			}
			set
			{
				_isDirty = value;
			}
		}

		private RenderingLayerManager _renderingManager;
		public RenderingLayerManager RenderingManager
		{
			get
			{
				return _renderingManager;
			}
			set
			{
				_renderingManager = value;
				// The manager is bound to this renderer's StickerInfo. SheetRenderer.Add sets this
				// right after construction, and the state properties below need it set.
				_renderingManager.StickerInfo = StickerInfo;
				if (_renderingManager != null)
				{
					_renderingManager.VisibilityChanged += (_, __) => IsDirty = true;
				}
			}
		}

		public bool Active
		{
			get
			{
				bool result = false;
				var layer = RenderingManager.ActiveStateRenderer;
				// If the manager has no such layer, the state reads false and writes are ignored.
				if (layer != null)
				{
					result = layer.IsVisible;
				}
				return result;
			}
			set
			{
				var layer = RenderingManager.ActiveStateRenderer;
				if (layer != null)
				{
					layer.IsVisible = value;
				}
			}
		}

		public bool Hovered
		{
			get
			{
				bool result = false;
				var layer = RenderingManager.HoverStateRenderer;
				if (layer != null)
				{
					result = layer.IsVisible;
				}
				return result;
			}
			set
			{
				var layer = RenderingManager.HoverStateRenderer;
				if (layer != null)
				{
					layer.IsVisible = value;
				}
			}
		}

		public bool AddRowVisible
		{
			get
			{
				bool result = false;
				var layer = RenderingManager.AddDataRowLayer;
				if (layer != null)
				{
					result = layer.IsVisible;
				}
				return result;
			}
			set
			{
				var layer = RenderingManager.AddDataRowLayer;
				if (layer != null)
				{
					layer.IsVisible = value;
				}
			}
		}

		#region Properties

		public StickerInfo StickerInfo { get; protected set; }

		#endregion

		public override bool Equals(object obj)
		{
			StickerRenderer info = obj as StickerRenderer;
			// Renderers are equal when their stickers have the same location and size.
			return info.StickerInfo.Equals(StickerInfo);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
