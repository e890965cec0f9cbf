using System;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Barcode;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI.Mac
{
    /// <summary>
    /// Barcode engine of the Mac build: the managed encoders of BarcodeFactory, which also draw the
    /// barcodes (SkiaDrawingContext.DrawBarcode), answer every question about them.
    /// </summary>
    [DYMOExport(typeof(IBarcodeEngine), false)]
    public class BarcodeEngine : IBarcodeEngine
    {
        /// <summary>
        /// The encoders measure at a default Resolution when given no drawing context or hint.
        /// </summary>
        public int GetDefaultResolution()
        {
            return (int)Math.Floor(new Resolution().DPI);
        }

        public string GetDefaultFontName()
        {
            return DYMOSystemFonts.Instance.DefaultFontFamilyName;
        }

        public float GetDefaultFontSize()
        {
            return new FontInfo().FontSize;
        }

        public BarcodeError ValidateBarcode(BarcodeDrawingParameters prms)
        {
            return BarcodeFactory.GetBarcode(prms.BarcodeType).Validate(prms.Data);
        }

        /// <summary>
        /// The bars alone, without the human-readable digits printed beside them. Data that the
        /// encoder refuses (empty data too) has no bars: 0 x 0.
        /// </summary>
        public DYMOSize GetBarcodeSizeInPixels(BarcodeDrawingParameters prms)
        {
            return GetDesiredSize(With(prms, EHRTPosition.None, prms.DrawingContext, prms.ResolutionHint, prms.IsScreenDC));
        }

        public DYMOSize GetBarcodeSizeInPixels(BarcodeDrawingParameters prms, int deviceResolutionX, int deviceResolutionY)
        {
            return GetDesiredSize(With(prms, EHRTPosition.None, null, new Resolution(deviceResolutionX), false));
        }

        /// <summary>
        /// UPC and EAN captions print digits left and right of the bars: the width of one of them is
        /// half of what the caption adds to the barcode's width.
        /// </summary>
        public float GetCheckDigitWidthPixels(BarcodeDrawingParameters prms)
        {
            return (GetDesiredSize(prms).Width - GetBarcodeSizeInPixels(prms).Width) / 2;
        }

        /// <summary>
        /// Valid data whose whole drawing, caption included, fits the object's size.
        /// </summary>
        public bool CanDrawBarcode(BarcodeDrawingParameters prms, DYMOSize labelObjectSizePixels)
        {
            if (ValidateBarcode(prms) != BarcodeError.None)
                return false;

            DYMOSize size = GetDesiredSize(prms);
            return Math.Round(size.Width, 2) <= Math.Round(labelObjectSizePixels.Width, 2)
                && Math.Round(size.Height, 2) <= Math.Round(labelObjectSizePixels.Height, 2);
        }

        private static DYMOSize GetDesiredSize(BarcodeDrawingParameters prms)
        {
            IBarcode barcode = BarcodeFactory.GetBarcode(prms.BarcodeType);
            if (string.IsNullOrEmpty(prms.Data) || barcode.Validate(prms.Data) != BarcodeError.None)
                return new DYMOSize(0, 0);

            return barcode.GetDesiredSize(prms).GetAwaiter().GetResult();
        }

        private static BarcodeDrawingParameters With(BarcodeDrawingParameters prms, EHRTPosition textPosition, IDrawingContext dc, IResolution resHint, bool isScreenDC)
        {
            return new BarcodeDrawingParameters(prms.Size, prms.HorizontalAlignment, prms.VerticalAlignment, prms.BarcodeType, prms.BarcodeSize,
                textPosition, prms.Data, prms.FontInfo, prms.BarBrush, prms.SpaceBrush, dc, resHint, isScreenDC);
        }
    }
}
