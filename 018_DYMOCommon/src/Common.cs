using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Security;
using System.Windows;
using DYMO.Common.PrinterSupport;
using DYMO.Common.Resources;

namespace DYMO.Common
{
    /// <summary>
    /// Values are single bits so colours can be combined into a mask, though the enum carries no
    /// Flags attribute; adding a colour needs the next unused bit.
    /// </summary>
    public enum ELabelColors
    {
        BlackOnWhite = 1,
        BlackOnClear = 1 << 1,
        BlackOnYellow = 1 << 2,
        BlackOnOrange = 1 << 3,
        BlackOnGray = 1 << 4,
        WhiteOnBlack = 1 << 5,
        WhiteOnRed = 1 << 6,
        WhiteOnBlue = 1 << 7,
        WhiteOnGreen = 1 << 8,
        WhiteOnBrown = 1 << 9,
        WhiteOnPurple = 1 << 10,
        RedOnWhite = 1 << 11,
        RedOnClear = 1 << 12,
    };

    /// <summary>
    /// Each layout is one bit, so a set of supported layouts fits in one value; new members must
    /// take the next free shift.
    /// </summary>
    [Flags]
    public enum ELabelLayoutType
    {
        [LocalizedDescription(typeof(DYMOCommonResources), "ContinuousVinyl")]
        ContinuousVinyl = 1 << 0,
        [LocalizedDescription(typeof(DYMOCommonResources), "ContinuousPoly")]
        ContinuousPoly = 1 << 1,
        [LocalizedDescription(typeof(DYMOCommonResources), "ContinuousNylon")]
        ContinuousNylon = 1 << 2,
        [LocalizedDescription(typeof(DYMOCommonResources), "DieCut")]
        DieCut = 1 << 3,
        [LocalizedDescription(typeof(DYMOCommonResources), "RTK")]
        RightToKnow = 1 << 4,
        [LocalizedDescription(typeof(DYMOCommonResources), "SelfLam")]
        SelfLam = 1 << 5,
        [LocalizedDescription(typeof(DYMOCommonResources), "ContinuousHST")]
        HeatShrinkContinuous = 1 << 6,
        [LocalizedDescription(typeof(DYMOCommonResources), "PreSizedHST")]
        HeatShrinkPreSized = 1 << 7,
        [LocalizedDescription(typeof(DYMOCommonResources), "Sheet")]
        Sheet = 1 << 8,
        [LocalizedDescription(typeof(DYMOCommonResources), "Roll")]
        Roll = 1 << 9,
    }

    /// <summary>
    /// Members are numbered implicitly from zero, so inserting one in the middle shifts every later
    /// stored value.
    /// </summary>
    public enum ELabelMaterial
    {
        [LocalizedDescription(typeof(DYMOCommonResources), "PermPoly")]
        PermPoly,
        [LocalizedDescription(typeof(DYMOCommonResources), "Vinyl")]
        Vinyl,
        [LocalizedDescription(typeof(DYMOCommonResources), "FlexNylon")]
        FlexNylon,
        [LocalizedDescription(typeof(DYMOCommonResources), "HST")]
        HST,
    };

    /// <summary>
    /// Widths are bit values rather than measurements, so they can be masked together; the enum
    /// name gives no size in inches.
    /// </summary>
    public enum ELabelWidth
    {
        OneQuarter = 1 << 0,
        ThreeEighths = 1 << 1,
        OneHalf = 1 << 2,
        ThreeQuarters = 1 << 3,
        One = 1 << 4,
        OneAndAHalf = 1 << 5,
        Two = 1 << 6
    };

    /// <summary>
    /// AssociatedValue carries a numeric size per cable type; Custom carries zero, so code reading
    /// it must supply its own value.
    /// </summary>
    public enum ECableSize
    {
        [AssociatedValue(6), LocalizedDescription(typeof(DYMOCommonResources), "CAT5_6")]
        CAT5_6 = 0,
        [AssociatedValue(7.11), LocalizedDescription(typeof(DYMOCommonResources), "COAX")]
        COAX,
        [AssociatedValue(11.64), LocalizedDescription(typeof(DYMOCommonResources), "AWG4_2")]
        AWG4_2,
        [AssociatedValue(8.08), LocalizedDescription(typeof(DYMOCommonResources), "AWG0_2")]
        AWG0_2,
        [AssociatedValue(6.06), LocalizedDescription(typeof(DYMOCommonResources), "AWG3_5")]
        AWG3_5,
        [AssociatedValue(4.04), LocalizedDescription(typeof(DYMOCommonResources), "AWG6")]
        AWG6,
        [AssociatedValue(0), LocalizedDescription(typeof(DYMOCommonResources), "Custom")]
        Custom
    };

    /// <summary>
    /// The associated values are distinct numbers per block type, so lookups keyed on them stay
    /// unambiguous.
    /// </summary>
    public enum EBlockType
    {
        [AssociatedValue(189.001), LocalizedDescription(typeof(DYMOCommonResources), "C4_4DG")]
        C4_4DG,
        [AssociatedValue(186), LocalizedDescription(typeof(DYMOCommonResources), "C4_4VG")]
        C4_4VG,
        [AssociatedValue(189.002), LocalizedDescription(typeof(DYMOCommonResources), "C5_5VG")]
        C5_5VG,
        Ruler
    };

    /// <summary>
    /// Associated values rise from XS to XL, so the sizes stay ordered by their attached number.
    /// </summary>
    public enum ESimpleSize
    {
        [AssociatedValue(720.0), LocalizedDescription(typeof(DYMOCommonResources), "XS")]
        XS = 0,
        [AssociatedValue(1080), LocalizedDescription(typeof(DYMOCommonResources), "S")]
        S,
        [AssociatedValue(1267), LocalizedDescription(typeof(DYMOCommonResources), "M")]
        M,
        [AssociatedValue(1440), LocalizedDescription(typeof(DYMOCommonResources), "L")]
        L,
        [AssociatedValue(2073), LocalizedDescription(typeof(DYMOCommonResources), "XL")]
        XL,
    }

    /// <summary>
    /// Values are explicit and contiguous from zero; None is zero, so an unset field defaults to no
    /// date format.
    /// </summary>
    public enum DateFormat
    {
        None,
        LongSystemDate = 1,
        ShortSystemDate = 2,
        WeekdayLongMonthDayLongYear = 3,
        WeekdayDayLongMonthLongYear = 4,
        AbbrWeekdayAbbrMonthDayLongYear = 5,
        AbbrWeekdayDayAbbrMonthLongYear = 6,
        LongMonthDayLongYear = 7,
        DayLongMonthLongYear = 8,
        MonthDayLongYear = 9,
        DayMonthLongYear = 10,
        MonthDayYear = 11,
        DayMonthYear = 12,
        AbbrMonthDayLongYear = 13,
        AbbrMonthDayYear = 14,
        DayAbbrMonthLongYear = 15,
        DayAbbrMonthYear = 16
    }

    /// <summary>
    /// Ranges index into String; GetAttributesAtIndex returns the attributes at that index paired
    /// with the range over which they apply.
    /// </summary>
    public interface IAttributedString<T> : IEnumerable<AttributedStringElement<T>>
    {
        string String { get; }
        int Length { get; }
        bool IsEmpty { get; }
        IEnumerable<AttributedStringElement<T>> Elements { get; }

        Pair<T, Range> GetAttributesAtIndex(int index);
        List<AttributedStringElement<T>> GetElementsByRange(Range range);
        IAttributedString<T> GetSubstring(Range range);
    }

    /// <summary>
    /// Typed clone constrained to reference types, avoiding the cast needed with ICloneable.
    /// </summary>
    public interface ICloneableT<T> where T : class
    {
        T Clone();
    }

    /// <summary>
    /// An undoable edit; Undo and Redo are expected to alternate, and Description names the action
    /// for display.
    /// </summary>
    public interface IModificationAction
    {
        void Undo();
        void Redo();
        string Description { get; }
    }

    /// <summary>
    /// None is zero so an empty selection tests false against every item; each tool is its own bit.
    /// </summary>
    [Flags]
    public enum ToolBoxItems
    {
        None = 0,
        Text = 1,
        Barcode = 2,
        Image = 4,
        Shape = 8
    };

    public enum TapeAlignment
    {
        Center,
        Left,
        Right,
    }

    public enum VertAlignment
    {
        Center, 
        Top, 
        Bottom
    }

    /// <summary>
    /// Explicit values so stored settings keep their meaning if members are reordered.
    /// </summary>
    public enum TapeCutMode
    {
        AutoCut = 0,
        ChainMarks = 1,
    }

    //! Width of tapes in mm
    public enum TapeWidth
    {
        /// <summary>
        /// Members are numbered implicitly, so tw9or12 sits between tw24 and tw41; new widths
        /// should be appended to keep stored values stable.
        /// </summary>
        [LocalizedDescription(typeof(DYMOCommonResources), "TapeWidth_tw6")]
        tw6,  ///< 6mm
        [LocalizedDescription(typeof(DYMOCommonResources), "TapeWidth_tw9")]
        tw9,  ///< 9mm
        [LocalizedDescription(typeof(DYMOCommonResources), "TapeWidth_tw12")]
        tw12,  ///< 12mm
        [LocalizedDescription(typeof(DYMOCommonResources), "TapeWidth_tw19")]
        tw19,  ///< 19mm
        [LocalizedDescription(typeof(DYMOCommonResources), "TapeWidth_tw24")]
        tw24,  ///< 24mm
        [LocalizedDescription(typeof(DYMOCommonResources), "TapeWidth_tw9or12")]
        tw9or12,  ///< 9mm or 12mm
        [LocalizedDescription(typeof(DYMOCommonResources), "TapeWidth_tw41")]
        tw41,  ///< 41mm
        [LocalizedDescription(typeof(DYMOCommonResources), "TapeWidth_tw54")]
        tw54,  ///< 54mm
    }

    //! Cassette template colors
    public enum TapeCasetteColor
    {
        BlackOnWhite = 0,
        BlackOnBlue = 1,
        BlackOnRed = 2,
        BlackOnSilver = 3,
        BlackOnYellow = 4,
        BlackOnGold = 5,
        BlackOnGreen = 6,
        BlackOnFluorescentGreen = 7,
        BlackOnFluorescentRed = 8,
        WhiteOnClear = 9,
        WhiteOnBlack = 10,
        BlueOnWhite = 11,
        RedOnWhite = 12,
    }

    //! Supported barcodes
    public enum BarcodeType
    {
        /// <summary>
        /// Unknown is zero so a default value means no barcode type; later members number upward
        /// implicitly, so order must not change.
        /// </summary>
        Unknown = 0x00,
        Code39, //!< Barcode Code39
        Code39CS, //!< Barcode Code39 with Checksum
        Code128Auto, //!< Barcode Code128 with Auto code set
        Code128A, //!< Barcode Code128 with Charset A
        Code128B, //!< Barcode Code128 with Charset B
        Code128C, //!< Barcode Code128 with Charset C
        Code2of5, //!< Barcode Code2of5
        UpcA, //!< Barcode UPC-A
        UpcE, //!< Barcode UPC-E
        Ean8,  //!< Barcode EAN-8
        Ean13, //!< Barcode EAN-13
        Codabar, //!< Barcode Codabar
        Postnet, //!< Barcode POSTNET
        Code39LibR, //!< Barcode Code39, Rright to left
        Code39LibL, //!< Barcode Code39, Left to right
        CodabarLibR, //!< Barcode Codabar, Right to left
        CodabarLibL, //!< Barcode Codabar, Left to right
        Code128Ean, //!< Barcode Code128 with Smart code set
        Itf14, //!< Barcode ITF-14
        Planet, //!< Barcode PLANET
        Pdf417, //!< Barcode Pdf417
        QRCode, //!< Barcode QRCode
        IMail, //!< Barcode IMail
        MaxiCodeMode2, //!< Barcode MaxiCode mode 2
    };

    public enum BarcodeSize
    {
        Small = 0,
        Medium = 1,
        Large = 2,
        SmallMedium = 3,
        AutoFit = 4,
    }

    //! Representation of list with data from database
    public enum DataRecallLauout
    {
        MaintaintLayout = 0,
        DistributeLayout = 1,
        DistributeLayoutForCellCount = 2,
    }

    /// <summary>
    /// Values are explicit and non-contiguous, so they cannot be treated as a sequence or index.
    /// </summary>
    public enum RollSelection
    {
        Auto = 15,
        Left = 258,
        Right = 257,
    }

    /// <summary>
    /// Each member's value equals its thickness in points, so it can be used as a number directly.
    /// </summary>
    public enum ShapeStrokeThickness
    {
        pt0 = 0,
        pt1 = 1,
        pt3 = 3,
        pt5 = 5,
        pt7 = 7
    }

    public enum PrintQuality
    {
        Text,
        Barcode
    }

    public enum ELabelObjectArrangeType
    {
        SendToBack,
        SendBackward,
        SendForward,
        SendToFront
    }

    public enum ELabelPlatform
    {
        Roll,
        Cassette
    }

    public enum ECassettePlatform
    {
        D1 = 0,
        DZ = 1,
    }

    /// <summary>
    /// Differences combine; None being zero means a comparison that found nothing tests false
    /// against every flag.
    /// </summary>
    [Flags]
    public enum EDataTableDifferences
    {
        None = 0,
        NewTable = 1,
        NumberOfRowsChanged = 2,
        NumberOfColumnsChanged = 4,
        CellContentChanged = 8,
    }

    public enum EDeviceType
    {
        Printer = 0,
        PC = 1,
    }

    //! Lists all media types supported by Rhino printers.
    public enum MediaType
    {
        Default = 0,         ///< Default media type
        Durable = 1,         ///< Durable media type
    }

    /// <summary>
    /// Each member is one more than the previous, and its associated value is its numeric value
    /// plus one.
    /// </summary>
    public enum PrintRange
    {
        [AssociatedValue(1.0)]
        [LocalizedDescription(typeof(DYMOCommonResources), "PrintAll")]
        PrintAll = 0, ///<Print all pages
        [AssociatedValue(2.0)]
        [LocalizedDescription(typeof(DYMOCommonResources), "PrintCurrent")]
        PrintCurrent = PrintAll + 1, ///<Print current page
        [AssociatedValue(3.0)]
        [LocalizedDescription(typeof(DYMOCommonResources), "PrintInRange")]
        PrintInRange = PrintCurrent + 1, ///<Print pages in specified range
    };

    public enum EBatteryStatus
    {
        Charging = 0,
        ChargeError,
        NoBattery,
    }

    public enum EBatteryChargedLevel
    {
        None,
        Low,
        Medium,
        High,
        CriticallyLow,
    }

    /// <summary>
    /// Values run 0 to 3 in order of increasing darkness.
    /// </summary>
    public enum PrintDensity
    {
        Light = 0, ///< Light             
        Medium = 0x1,  ///< Medium            
        Normal = 0x2,  ///< Normal            
        Dark = 0x3  ///< Dark
    }

    public enum ImageAlignment
    {
        LeftOrTop = 0,
        Center = 1,
        RightOrBottom = 2,
    }

    //! Label content alignment
    public enum LabelAlignment
    {
        Center, Left, Right
    }

    public enum LabelLengthMode
    {
        [LocalizedDescription(typeof(DYMOCommonResources), "LLM_Auto")]
        Auto = 0,
        [LocalizedDescription(typeof(DYMOCommonResources), "LLM_Fixed")]
        Fixed = 1,
    }

    /// <summary>
    /// All is zero, so a mask test with All always fails; it has to be compared for equality rather
    /// than tested with HasFlag.
    /// </summary>
    [Flags]
    public enum PrinterCategory
    {
        All = 0x00,
        LabelWriter = 0x01,
        Tape = 0x02,
        Rhino = 0x04,
        Rhino3M = 0x08,
        DZ = 0x10,
    }

    public enum QRCodeType
    {
        [LocalizedDescription(typeof(DYMOCommonResources), "QRCode_Text")]
        Text,
        [LocalizedDescription(typeof(DYMOCommonResources), "QRCode_Phone")]
        PhoneNumber,
        [LocalizedDescription(typeof(DYMOCommonResources), "QRCode_Email")]
        Email,
        [LocalizedDescription(typeof(DYMOCommonResources), "QRCode_SMS")]
        SMS,
        [LocalizedDescription(typeof(DYMOCommonResources), "QRCode_VCard")]
        vCard,
        [LocalizedDescription(typeof(DYMOCommonResources), "QRCode_WebPage")]
        WebPage,
        None
    }

    public enum HumanReadablePosition
    {
        [LocalizedDescription(typeof(DYMOCommonResources), "HumanReadablePosition_None")]
        None = 0,
        [LocalizedDescription(typeof(DYMOCommonResources), "HumanReadablePosition_Top")]
        Top,
        [LocalizedDescription(typeof(DYMOCommonResources), "HumanReadablePosition_Bottom")]
        Bottom,
    };

    //! Measurement units
    public enum MeasureUnits
    {
        English = 0,  ///< English units (inch, oz, lbs ...)
        Metric = 1,  ///< Metric units (cm, g, kg ...)
        Unknown
    };

    public enum PaperOrientation
    {
        Portrait = 1,  ///<@copydoc PrintParams::Orientation
        Landscape = 2,  ///<@copydoc PrintParams::Orientation
    };

    /// <summary>
    /// Values equal the rotation in degrees, so they can be used directly as an angle.
    /// </summary>
    public enum WidgetRotation
    {
        Rotation0 = 0,
        Rotation90 = 90,
        Rotation180 = 180,
        Rotation270 = 270,
    }

    //! Error codes
    public enum BarcodeError
    {
        /// <summary>
        /// None is zero for success; the rest number upward implicitly, so new codes should be
        /// appended to keep existing values.
        /// </summary>
        None = 0x00,
        InvalidChar, //!< Invalid char in data string
        TooLong, //!< Data string too large
        NoText, //!< Text string is Null
        Unsupported, //!< Unsupported
        NumericOnly, //!< Numeric characters only
        OddCount, //!< Number of characters must be even
        HasControl, //!< Has control characters
        HasLowerCase, //!< Has lower case characters
        HasHighChars, //!< Has high characters
        InvalidStartStop, //!< Invalid start stop
        PostnetLength, //!< Invalid Postnet Length
        LibLength, //!< Invalid Lib Length
        PlanetLength, //!< Invalid PLANET Length
        ECLevel, // < Invalid Error Correction Level (0 <= ECL <= 3)
        IMail_LoadLibrary,
        IMail_SelftestFailed, // < SelftestFailed happens when parameter not yet be initialed or not be initialed correctly.                
        IMail_BarStringIsNull, // < The string of POSTNET is NULL                
        IMail_ByteConversionFailed, // < Codeword convert to Byte is failed                
        IMail_RetriveTableFailed, // < Retrive the table of Codeword failed                
        IMail_CodewordConversionFailed, // < Convert POSTNET string into Codeword is failed                
        IMail_CharacterRangeError, // < All characters in POSTNET math barcode has been consumed for the POSTNET string is worng                
        IMail_TrackStringIsNull, // < The string of track data in POSTNET is NULL                
        IMail_RouteStringIsNull, // < The string of route data in POSTNET is NULL.                
        IMail_TrackStringBadLength, // < The length of track data is worng                
        IMail_TrackStringHasInvalidData, // < The track data has invalid character                
        IMail_TrackStringHasInvalidDigit2, // < The second digit of track data is '4'                
        IMail_RouteStringBadLength, // < The length of route data is wrong                
        IMail_RouteStringHasInvalidData,
        InvalidSyntax, //!< Invalid syntax for barcode string
    }
}
