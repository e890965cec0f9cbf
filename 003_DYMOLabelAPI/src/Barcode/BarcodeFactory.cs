/*
 * Maps each barcode type value to a new instance of its implementation, and defines the option set
 * used when rendering one. Each call returns a fresh object, so two barcodes never share an
 * instance. An unlisted type value throws ArgumentException. BarcodeRenderOptions is a value type
 * whose properties can be set only through its constructor.
 */
using System;

namespace DYMO.LabelAPI.Barcode
{
    public static class BarcodeFactory
    {
        /// <summary>
        /// There is no caching: every call constructs a new object. Some classes are named
        /// differently from their enum members, such as Itf14 to ITFBarcode, IMail to IMBBarcode
        /// and Pdf417 to PDF417, so a search by enum name alone misses them.
        /// </summary>
        public static IBarcode GetBarcode(EBarcodeType type)
        {
            switch (type)
            {
                case EBarcodeType.Code39:
                    return new Code39Barcode();
                case EBarcodeType.Code39CS:
                    return new Code39CSBarcode();
                case EBarcodeType.Code39LibL:
                    return new Code39LibLBarcode();
                case EBarcodeType.Code39LibR:
                    return new Code39LibRBarcode();
                case EBarcodeType.Codabar:
                    return new CodabarBarcode();
                case EBarcodeType.CodabarLibL:
                    return new CodabarLibLBarcode();
                case EBarcodeType.CodabarLibR:
                    return new CodabarLibRBarcode();
                case EBarcodeType.Code2of5:
                    return new Code2of5Barcode();
                case EBarcodeType.Itf14:
                    return new ITFBarcode();
                case EBarcodeType.Postnet:
                    return new PostnetBarcode();
                case EBarcodeType.Planet:
                    return new PlanetBarcode();
                case EBarcodeType.UpcA:
                    return new UPCABarcode();
                case EBarcodeType.UpcE:
                    return new UPCEBarcode();
                case EBarcodeType.Ean8:
                    return new EAN8Barcode();
                case EBarcodeType.Ean13:
                    return new EAN13Barcode();
                case EBarcodeType.QRCode:
                    return new QRCode();
                case EBarcodeType.DataMatrixSquare:
                    return new DataMatrixSquareBarcode();
                case EBarcodeType.DataMatrixRectangle:
                    return new DataMatrixRectangleBarcode();
                case EBarcodeType.IMail:
                    return new IMBBarcode();
                case EBarcodeType.Pdf417:
                    return new PDF417();
                case EBarcodeType.Code128Auto:
                    return new Code128AutoBarcode();
                case EBarcodeType.Code128Ean:
                    return new Code128EANBarcode();
                case EBarcodeType.Code128A:
                    return new Code128ABarcode();
                case EBarcodeType.Code128B:
                    return new Code128BBarcode();
                case EBarcodeType.Code128C:
                    return new Code128CBarcode();
                // Reached for any value without a case, including out-of-range integers cast to
                // EBarcodeType. A new barcode type needs a case here, or creating it throws.
                default:
                    throw new ArgumentException("Unknown barcode type");
            }
        }
    }
    /// <summary>
    /// Immutable after construction because every setter is private. default(BarcodeRenderOptions)
    /// leaves the numbers at zero, the enums at their zero value and ShowText false.
    /// </summary>
    public struct BarcodeRenderOptions
    {
        public int HorizontalScale { get; private set; }
        public int VerticalScale { get; private set; }
        public float HorizontalOffset { get; private set; }
        public float VerticalOffset { get; private set; }
        public float Width { get; private set; }
        public float Height { get; private set; }
        public EBarcodeSize Size { get; private set; }
        public EHorizAlignment Alignment { get; private set; }
        public bool ShowText { get; private set; }

        /// <summary>
        /// Arguments map by position: hRes becomes HorizontalScale and vRes becomes VerticalScale,
        /// so the resolution-named parameters end up as scale values.
        /// </summary>
        public BarcodeRenderOptions(int hRes, int vRes, float hOff, float vOff, float width, float height, EBarcodeSize size, EHorizAlignment alignment, bool showText) {
            HorizontalScale = hRes;
            VerticalScale = vRes;
            HorizontalOffset = hOff;
            VerticalOffset = vOff;
            Width = width;
            Height = height;
            Size = size;
            Alignment = alignment;
            ShowText = showText;
        }
    }
}
