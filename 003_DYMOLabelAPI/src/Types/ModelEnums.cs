// Enumerations of the label model, named as their callers in this assembly use them.
using System;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Standard and Landscape share one value, so comparisons cannot tell them apart and converting
    /// the value to text may yield either name.
    /// </summary>
    public enum ELabelOrientation { Portrait, Landscape, Standard = Landscape }

    public enum EHorizAlignment { Left, Center, Right }

    public enum EVertAlignment { Top, Middle, Bottom }

    /// <summary>
    /// Values follow declaration order from zero, so inserting a member shifts every later value
    /// wherever it is stored as a number.
    /// </summary>
    public enum EDashPattern { SolidLine, ShortDashes, LongDashes, DottedLine, FlatDottedLine, LongIrregularDashes, LongIrregularDashes1, ShortIrregularDashes }

    public enum EShapeType { Rectangle, RoundedRectangle, Ellipse, Triangle, RightTriangle, Diamond }

    public enum ELineType { Horizontal, Vertical, ForwardDiagonal, BackwardDiagonal }

    /// <summary>
    /// Each value is the angle in degrees, so (int)ERotation.Rotation270 gives 270.
    /// </summary>
    public enum ERotation { Rotation0 = 0, Rotation90 = 90, Rotation180 = 180, Rotation270 = 270 }

    public enum ETextFitMode { None, AlwaysFit }

    /// <summary>
    /// Kind of change carried by TextSpanChangedEventArgs; FontInfo uses the font kinds, and
    /// LineTextSpan uses Text for list edits.
    /// </summary>
    public enum ETextSpanChange { Text, FontName, FontSize, FontColor, IsBold, IsItalic, IsUnderline, IsVertical, HorizontalAlignment, VerticalAlignment }

    public enum EObjectLayoutChange { Location, Size, ObjectSwap }

    public enum ELabelChangeType { ObjectAdded, ObjectRemoved, ObjectContentChanged, ObjectLayoutChanged, Orientation, Border, Size, Color }

    public enum ELabelLengthBehavior { FixedLength, VariableLength }

    /// <summary>
    /// Clear is another name for ClearObjects and has the same value, 0.
    /// </summary>
    public enum ELabelRotationBehavior { ClearObjects, Clear = ClearObjects, RotateObjects, DoNothing }

    public enum EScaleMode { None, Uniform }

    public enum EHRTPosition { None, Top, Bottom, Hide }

    /// <summary>
    /// Values run from 0 in declaration order: Code39 is 0 and Pdf417 is 24.
    /// </summary>
    public enum EBarcodeType { Code39, Code39CS, Code39LibL, Code39LibR, Codabar, CodabarLibL, CodabarLibR, Code2of5, Itf14, Code128A, Code128B, Code128C, Code128Auto, Code128Ean, UpcA, UpcE, Ean8, Ean13, Postnet, Planet, IMail, QRCode, DataMatrixSquare, DataMatrixRectangle, Pdf417 }

    public enum EQRCodeType { QRCodeText, QRCodeWebPage, QRCodeVCard, QRCodeEmail, QRCodePhoneNumber, QRCodeSMTextMessage }

    public enum ECurvedTextType { TopArc, BottomArc, FullCircle }

    public enum EDateFormat { ShortSystemDate, LongSystemDate, MonthDayYear, MonthDayLongYear, DayMonthYear, DayMonthLongYear, AbbrMonthDayYear, AbbrMonthDayLongYear, DayAbbrMonthYear, DayAbbrMonthLongYear, LongMonthDayLongYear, DayLongMonthLongYear, AbbrWeekdayAbbrMonthDayLongYear, AbbrWeekdayDayAbbrMonthLongYear, WeekdayLongMonthDayLongYear, WeekdayDayLongMonthLongYear }

    public enum ETimeFormat { Date, Time, DateAndTime }

    public enum EIMBBarcodePosition { None, Top, Bottom }

    /// <summary> Tape width in millimetres, as the printer reports it. </summary>
    public enum ETapeWidth { twAuto = 0, tw6mm = 6, tw9mm = 9, tw12mm = 12, tw19mm = 19, tw24mm = 24, tw25mm = 25, tw36mm = 36, tw38mm = 38, tw50mm = 50, Empty = 254, NoCassette = 255, Unknown = -1 }

    public enum EPrinterModel { LabelWriter, LabelWriterTwin, LabelWriterWireless, MobileLabeler, LM640, PnPDemo }

    /// <summary>
    /// AutoLeft is 4|1 = 5 and AutoRight is 4|2 = 6, so HasFlag(Left) is true for both Left and
    /// AutoLeft. Auto is 0, so HasFlag(Auto) is true for every value.
    /// </summary>
    [Flags]
    public enum ERollSelection { Auto = 0, Left = 1, Right = 2, AutoLeft = 4 | Left, AutoRight = 4 | Right }

    /// <summary> Values are the printer command characters. </summary>
    public enum EPrintQuality { pqText = 'h', pqBarcodeAndGraphics = 'i' }

    public enum EWiFiSecurityType { None, WEP, WPA, WPA2, MSCHAPV2 }

    public enum ELockState { BLEIdle, BLEStatus }

    /// <summary> Tag-prefixed length size in bytes. </summary>
    public enum TPL { SingleByte = 1, Word = 2, DoubleWord = 4 }

    /// <summary>
    /// NoError is the only named value.
    /// </summary>
    public enum EPrinterErrors { NoError = 0 }
}

namespace DYMO.LabelAPI.Interfaces
{
    /// <summary>
    /// Values follow declaration order from zero.
    /// </summary>
    public enum EDYMO_Region { US, NorthAmerica, EMEA, Global, Libre }

    public enum EPaperPlatform { D1, Roll }
}

namespace DYMO.LabelAPI.Public.Interfaces
{
    /// <summary>
    /// Values follow declaration order from zero.
    /// </summary>
    public enum EPrinterFamily { LabelWriter, LabelManager, LWXXL, LW450 }

    /// <summary>
    /// Values follow declaration order from zero.
    /// </summary>
    public enum ERollValidity { Valid, Invalid, NotPresent, ConsumableValid }
}

namespace DYMO.LabelAPI.PortablePrinterDriver
{
    /// <summary> Values are the bytes per pixel of the image data. </summary>
    public enum EImageFormat { itBW = 1, itRGB = 3, itXRGB = 4 }

    /// <summary> HighestBitLowestPixel is the newer drivers' name of HighestBitHighestPixel: the first pixel goes to the highest bit. </summary>
    public enum EBitOrder { HighestBitHighestPixel, HighestBitLowestPixel = HighestBitHighestPixel, LowestBitLowestPixel = 2 }

    /// <summary> Values are the printer command characters. </summary>
    public enum EPrintDensity { Light = 'c', Medium = 'd', Normal = 'e', Dark = 'g' }

    public enum EMediaType { mtDefault = 0 }

    /// <summary>
    /// The member values are set explicitly rather than in sequence.
    /// </summary>
    public enum EPrintSpeed { Normal = 0x10, High = 0x20 }

    /// <summary>
    /// Character-valued members: casting to int gives the character codes 48, 49 and 50, not 0, 1
    /// and 2, so converting from ERollSelection needs a mapping and not a cast.
    /// </summary>
    public enum EPrintRoll { Auto = '0', Left = '1', Right = '2' }

    public enum EPaperType { DieCut, Continuous }

    public enum ETapeAlignment { Left, Center, Right }

    /// <summary>
    /// Values follow declaration order from zero.
    /// </summary>
    public enum EJobStatus { Idle, Printing, Done, Error }
}

namespace DYMO.LabelAPI.Printers.Firmware.Enums
{
    public enum FirmwareAppMode { Unknown, Normal, Factory }

    /// <summary>
    /// NoBlocker is 0, which makes it the default value of the type.
    /// </summary>
    public enum FirmwareInstallBlocker { NoBlocker, BatteryLow, CommunicationError, NoData, PrinterError, PrinterRebootRequired }

    /// <summary>
    /// Ok is 0 and Error is 1.
    /// </summary>
    public enum EPrinterState { Ok = 0, Error = 1 }
}

namespace DYMO.LabelAPI.Printers.Firmware.Lm640
{
    /// <summary>
    /// Flags with Unknown as 0, so HasFlag(Unknown) is true for any value.
    /// </summary>
    [System.Flags]
    public enum ELMErrorID { Unknown = 0, PowerDip = 1 }
}

namespace DYMO.CrossPlatform.Common.Globalization
{
    /// <summary> Sort order of the label object kinds (the order index of their export). </summary>
    public static class ESortOrder
    {
        /// <summary>
        /// These are const, so the values are copied into the calling assemblies at build time;
        /// changing them needs those callers rebuilt.
        /// </summary>
        public const int sortorderCounterObject = 90;
        public const int sortorderCircularTextObject = 100;
    }
}
