/*
 * Lists the results barcode validation can report, from success (None) through per-symbology text
 * and length problems to IMail encoding failures. Each member carries a DisplayAttribute that
 * names a key in the BarcodeValidationLoc resources, so the key can be used to look up a localized
 * message. Member values are implicit and count up from zero in declaration order. Inserting or
 * reordering members therefore changes the number of every member after it.
 */
namespace DYMO.LabelAPI
{
    using DYMO.CrossPlatform.Common.Attributes;
    using DYMO.LabelAPI.Resources.Localization;

    public enum BarcodeError
    {
        /// <summary>
        /// Being first, None is value 0, which is also the default of an uninitialized
        /// BarcodeError.
        /// </summary>
        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "None")]
        None,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "InvalidChar")]
        InvalidChar,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "TooLong")]
        TooLong,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "NoText")]
        NoText,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "Unsupported")]
        Unsupported,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "NumericOnly")]
        NumericOnly,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "OddCount")]
        OddCount,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "HasControl")]
        HasControl,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "HasLowerCase")]
        HasLowerCase,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "HasHighChars")]
        HasHighChars,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "InvalidStartStop")]
        InvalidStartStop,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "PostnetLength")]
        PostnetLength,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "LibLength")]
        LibLength,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "PlanetLength")]
        PlanetLength,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "ECLevel")]
        ECLevel,

        /// <summary>
        /// The display keys of the IMail members drop the underscore that appears in the member
        /// names. Renaming a member does not change its key, but each Name string must match an
        /// entry in BarcodeValidationLoc exactly.
        /// </summary>
        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "IMailLoadLibrary")]
        IMail_LoadLibrary,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "IMailSelfTestFailed")]
        IMail_SelftestFailed,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "IMailBarStringIsNull")]
        IMail_BarStringIsNull,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "IMailByteConversionFailed")]
        IMail_ByteConversionFailed,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "IMailRetrieveTableFailed")]
        IMail_RetrieveTableFailed,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "IMailCodewordConversionFailed")]
        IMail_CodewordConversionFailed,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "IMailCharacterRangeError")]
        IMail_CharacterRangeError,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "IMailTrackStringIsNull")]
        IMail_TrackStringIsNull,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "IMailRouteStringIsNull")]
        IMail_RouteStringIsNull,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "IMailTrackStringBadLength")]
        IMail_TrackStringBadLength,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "IMailTrackStringHasInvalidData")]
        IMail_TrackStringHasInvalidData,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "IMailTrackStringHasInvalidDigit2")]
        IMail_TrackStringHasInvalidDigit2,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "IMailRouteStringBadLength")]
        IMail_RouteStringBadLength,

        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "IMailRouteStringHasInvalidData")]
        IMail_RouteStringHasInvalidData,

        /// <summary>
        /// InvalidSyntax is last, so it is the only member that can be appended after without
        /// shifting existing values.
        /// </summary>
        [DisplayAttribute(typeof(BarcodeValidationLoc), Name = "InvalidSyntax")]
        InvalidSyntax,
    }
}
