/*
 * Bundles everything needed to draw one barcode: its size, alignment, symbology, bar size, where
 * the human-readable text goes, the data, font, bar and space brushes, the target drawing context
 * and a resolution hint. Every value is fixed at construction except FontInfo, ResolutionHint and
 * IsScreenDC, which callers may reset afterwards.
 */
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
	public class BarcodeDrawingParameters
	{
		public DYMOSize Size { get; private set; }
		public EHorizAlignment HorizontalAlignment { get; private set; }
		public EVertAlignment VerticalAlignment { get; private set; }
		public EBarcodeType BarcodeType { get; private set; }
		public EBarcodeSize BarcodeSize { get; private set; }
		public EHRTPosition TextPosition { get; private set; }
		public IDYMOBrush BarBrush { get; private set; }
		public IDYMOBrush SpaceBrush { get; private set; }
		public string Data { get; private set; }
		public FontInfo FontInfo { get; set; }
		public IDrawingContext DrawingContext { get; private set; }
		public IResolution ResolutionHint { get; set; }
		public bool IsScreenDC { get; set; }

		public BarcodeDrawingParameters(DYMOSize size,
			EHorizAlignment hAlign, EVertAlignment vAlign,
			EBarcodeType type, EBarcodeSize barcodeSize, EHRTPosition textPosition,
			string data, FontInfo fontInfo,
			IDYMOBrush barBrush, IDYMOBrush spaceBrush,
			IDrawingContext dc, IResolution resHint, bool isScreenDC = false)
		{
			Size = size;
			HorizontalAlignment = hAlign;
			VerticalAlignment = vAlign;
			BarcodeType = type;
			BarcodeSize = barcodeSize;
			TextPosition = textPosition;
			Data = data;
			FontInfo = fontInfo;
			BarBrush = barBrush;
			SpaceBrush = spaceBrush;
			DrawingContext = dc;
			ResolutionHint = resHint;
			// A supplied drawing context decides screen mode, and the isScreenDC argument counts
			// only when dc is null.
			IsScreenDC = dc != null ? dc.IsScreenDC : isScreenDC;
		}
	}
}
