/*
 * Declares the shapes exchanged with a barcode engine: plain structs laid out sequentially with
 * 4-byte packing, numeric enums, and TBarcodeEngine, which bundles the request (type, text
 * pointer, size, error-correction level, text position, requested inches) with device resolution,
 * scaling and raw pointers. Because the layout attributes fix field order and alignment, fields
 * here must not be reordered or retyped without matching the other side.
 */
using System;
using System.Runtime.InteropServices;
using DYMO.CrossPlatform.Common;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Pack = 4 caps alignment at 4 bytes, so the doubles in TBESize and TElemWidths sit on 4-byte
    /// rather than 8-byte boundaries.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TResolution
    {
        public int resX;
        public int resY;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TBESize
    {
        public Double width;
        public Double height;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TBEPoint
    {
        public int x;
        public int y;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TElemWidths
    {
        public double narrowWidth;
        public double wideWidth;
    }

    /// <summary>
    /// Each value equals its angle in degrees, so casting to int yields 0, 90, 180 or 270 directly.
    /// </summary>
    public enum TBarcodeRotation
    {
        bRotation_0     = 0,
        bRotation_90    = 90,
        bRotation_180   = 180,
        bRotation_270   = 270
    };

    public enum TBarcodeError
    {
        errNone = 0,
        errInvalidChar,
        errTooLong,
        errNoText,
        errUnsupported,
        errNumericOnly,
        errOddCount,
        errHasControl,
        errHasLowerCase,
        errHasHighChars,
        errInvalidStartStop,
        errPostnetLength,
        errLibLength,
        errPlanetLength,
        errECLevel,
        erriMail,

        /// <summary>
        /// Implicit numbering puts this at 16, one past erriMail, so it can serve as a bound over
        /// the error codes.
        /// </summary>
        errMAXERR
    };

    public enum TIMailBarcodeError
    {
        /// <summary>
        /// Members are numbered implicitly from 0, so success is 0 and every failure is nonzero.
        /// </summary>
        USPS_FSB_ENCODER_API_SUCCESS,
        USPS_FSB_ENCODER_API_SELFTEST_FAILED,
        USPS_FSB_ENCODER_API_BAR_STRING_IS_NULL,
        USPS_FSB_ENCODER_API_BYTE_CONVERSION_FAILED,
        USPS_FSB_ENCODER_API_RETRIEVE_TABLE_FAILED,
        USPS_FSB_ENCODER_API_CODEWORD_CONVERSION_FAILED,
        USPS_FSB_ENCODER_API_CHARACTER_RANGE_ERROR,

        USPS_FSB_ENCODER_API_TRACK_STRING_IS_NULL,
        USPS_FSB_ENCODER_API_ROUTE_STRING_IS_NULL,
        USPS_FSB_ENCODER_API_TRACK_STRING_BAD_LENGTH,
        USPS_FSB_ENCODER_API_TRACK_STRING_HAS_INVALID_DATA,
        USPS_FSB_ENCODER_API_TRACK_STRING_HAS_INVALID_DIGIT2,
        USPS_FSB_ENCODER_API_ROUTE_STRING_BAD_LENGTH,
        USPS_FSB_ENCODER_API_ROUTE_STRING_HAS_INVALID_DATA,
    };

    public enum TBarcodeSize
    {
        bsSmall = 0,
        bsMedium = 1,
        bsLarge = 2,
        bsSmallMedium = 3,
        bsAutoFit = 4
    };

    public enum TBarcodeType
    {
        bcUnknown = 0,
        bcCode39,
        bcCode39CS,
        bcCode128Auto,
        bcCode128A,
        bcCode128B,
        bcCode128C,
        bcCode2of5,
        bcUPCA,
        bcUPCE,
        bcEAN8,
        bcEAN13,
        bcCodabar,
        bcPOSTNET,
        bcCode39LibR,
        bcCode39LibL,
        bcCodabarLibR,
        bcCodabarLibL,
        bcCode128EAN,
        bcITF14,
        bcPLANET,
        bcPDF417,
        bcQRCode,
        bcIMail,
        /// <summary>
        /// Counting bcUnknown through bcIMail gives 24 members numbered 0 to 23, so this explicit
        /// 24 equals that count and must be raised if a type is added before it.
        /// </summary>
        bcCount = 24
    };

    public enum THRPosition
    {
        hrNone,
        hrTop,
        hrBottom
    };

    [Flags]
    public enum EBarcodeRenderFlags
    {
        screenDC = 0x01,            // draw to a 96dpi graphics object
        useFloatLineWidth = 0x02
    };

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TBarcodeEngine
    {
        public TBarcodeType barcodeType;
        public IntPtr barcodeText;            // pass by reference
        public TBarcodeSize barcodeSize;
        /// <summary>
        /// Read together with barcodeType; the enum keeps errECLevel for a level that the type
        /// cannot use.
        /// </summary>
        public uint barcodeECLevel;
        public THRPosition hrPosition;
        public float barcodeWidth;                   // preferred (requested) width in inches
        public float barcodeHeight;                  // preferred (requested) height in inches
        public float humanTextFontHeight;            // preferred (requested) font height (ex 0.1875 inch)

        public TResolution deviceRes;    
        /// <summary>
        /// With 4-byte packing, this 2-byte field is followed by 2 bytes of padding before
        /// elemWidthScale.
        /// </summary>
        public Int16 highRes;                      // draw in print resolution
        public Double elemWidthScale;
        public IntPtr privateContext;               // reserved for Barcode engine
        public IntPtr barcodeContext;               // reserved for Barcode plug-in
        public IntPtr drawBar;
        public IntPtr drawSpace;
        /// <summary>
        /// Holds EBarcodeRenderFlags bits as an unsigned integer; screenDC plus useFloatLineWidth
        /// gives 0x01 | 0x02 = 3.
        /// </summary>
        public uint renderFlags;
        public int resolutionHint;
    };
}
