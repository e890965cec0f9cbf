namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
    /// <summary>
    /// Object kinds of the low-level SDK's AddObject/ObjType; the values are the ObjType of the
    /// Co*Obj wrappers.
    /// </summary>
    internal enum LabelObjectType
    {
        Text = 0,
        Address = 1,
        Image = 2,
        Rectangle = 3,
        HorizontalLine = 4,
        Barcode = 5,
        Counter = 6,
        Datetime = 7,
        CircularText = 8,
    }

    /// <summary>
    /// Results of ValidateBarCode.
    /// </summary>
    internal enum ErrorType
    {
        NoError,
        InvalidCharacter,
        TextTooLong,
        TextTooShort,
        InvalidPropertyValue,
        InvalidStartCharacter,
        InvalidLength,
        InvalidDataMode,
        ErrorNA,
    }

    /// <summary>
    /// Tray argument of PrintLabelEx, numbered as the high-level Print2 tray.
    /// </summary>
    internal enum TrayType
    {
        Left = 0,
        Right = 1,
        Auto = 2,
    }

    internal enum DYMO_GRAPHIC_BORDER
    {
        NONE = 0,
        THIN = 1,
        THICK = 2,
    }

    internal static class DYMO_LINE_ORIENTATION
    {
        public const int HORZ = 0;
        public const int VERT = 1;
    }

    internal static class DYMO_LINE_THICKNESS
    {
        public const int THIN_ZERO = 0;
        public const int THIN_1 = 1;
        public const int THIN_2 = 2;
        public const int THIN_3 = 3;
        public const int MEDIUM_4 = 4;
        public const int THICK_5 = 5;
    }
}
