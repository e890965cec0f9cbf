/*
 * Shared types for the sheet label viewer: rendering modes, sticker change kinds, and contracts
 * for rendering layers, sheet strategies and sheet visuals. A layer draws into a drawing context
 * or a visual brush and signals visibility changes. A sheet visual exposes its drawing visuals and
 * size, looks up stickers, and tracks active and hovered ones.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.HelperClasses;
using DYMO.WPFCommon.DataSourceClasses;
using System.Windows.Controls;
using System.Collections;

namespace DYMO.WPFCommon.Controls.SheetLabelViewerControl
{
	#region ERenderingMode
    /// <summary>
    /// ERenderingMode
    /// </summary>
	public enum ERenderingMode
	{
		Normal,
		SetStartingPoint,
		/// <summary>
		/// Roll labels: the sticker shape shows the transparent notch strip.
		/// </summary>
		DrawNotch
	}
	#endregion ERenderingMode
	
	#region EStickerChangeType
    /// <summary>
    /// EStickerChangeType
    /// </summary>
	public enum EStickerChangeType
	{
		DataRowIndex,
		IsOnSheet
	}
	#endregion EStickerChangeType
	
	#region IRenderingLayer
    /// <summary>
    /// IRenderingLayer
    /// </summary>
	public interface IRenderingLayer : ICloneable
	{
		#region Properties
		string Name { get; set; }
		
		bool IsVisible { get; set; }
		#endregion Properties
		
		#region Methods
		/// <summary>
		/// Draws the layer straight into the given drawing context.
		/// </summary>
		void Render(DrawingContext dc);
		/// <summary>
		/// Brush form of the layer, built from the given drawing visual.
		/// </summary>
		VisualBrush RenderToBrush(DrawingVisual dv);
		#endregion Methods

		StickerInfo StickerInfo { get; set; }

		event EventHandler<EventArgs> VisibiltyChanged;
	}
	#endregion IRenderingLayer
	
	#region ISheetStrategy
	/// <summary>
	/// ISheetStrategy
	/// </summary>
	internal interface ISheetStrategy
	{
		#region Properties
		/// <summary>
		/// The strategy's single member: the renderer it exposes.
		/// </summary>
		SheetRenderer SheetRenderer { get; }
		#endregion Properties
	}
	#endregion ISheetStrategy
	
	#region ISheetVisual
    /// <summary>
    /// ISheetVisual
    /// </summary>
	public interface ISheetVisual
	{
		#region Properties
		IEnumerable<TaggedDrawingVisual> DrawingVisuals { get; }
		DrawingVisual SheetLabelDrawing();
		event EventHandler<EventArgs> SheetChanged;
		Size SheetSize { get; }
		int FirstOnSheetIndex { get; set; }
		bool SetVisibleRectangle(Rect rect);
		void PrepareToPrint();
		/// <summary>
		/// Hit test for the sticker under a point, alongside lookups by index and by data row
		/// index.
		/// </summary>
		StickerInfo StickerAtLocation(Point pLoc);
		StickerInfo StickerAtIndex(int index);
		StickerInfo StickerForDataRowIndex(int dataRowIndex);
		ERenderingMode RenderingMode { get; set; }
		/// <summary>
		/// Active and hovered stickers are set separately, each from a StickerInfo.
		/// </summary>
		void MakeStickerActive(StickerInfo info);
		void MakeStickerHovered(StickerInfo info);
		void SetStickerDetails();
		#endregion
	}
	#endregion ISheetVisual
}
