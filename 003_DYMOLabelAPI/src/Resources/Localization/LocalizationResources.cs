// String resources of the label library: status texts, exception messages, validation messages, display names.
namespace DYMO.LabelAPI.Resources.Localization
{
    /// <summary>
    /// Printer status and error texts. Each getter passes its own name as the key to GetString. A
    /// key missing from the neutral resources makes the getter return null instead of throwing, and
    /// a key missing only from a localized set falls back to the neutral text.
    /// </summary>
    public class PrinterStatusLoc
    {
        /// <summary>
        /// Stays null until ResourceManager is first read; that read creates the manager, and later
        /// lookups in this class reuse it.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        /// <summary>
        /// The base name must equal the manifest name of the embedded resources, namespace plus
        /// file name; if no such resources exist, the first GetString throws
        /// MissingManifestResourceException rather than returning null.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager => resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("DYMO.LabelAPI.Resources.Localization.PrinterStatusLoc", typeof(PrinterStatusLoc).Assembly));
        /// <summary>
        /// Null by default, in which case each lookup uses the calling thread's current UI culture;
        /// setting it pins this class alone to one language, since every class below keeps its own
        /// Culture.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture { get; set; }
        /// <summary>
        /// Every read does a new lookup with the Culture of that moment; nothing is cached per
        /// string, so a culture change shows on the next read.
        /// </summary>
        public static string MLVirtualName => ResourceManager.GetString("MLVirtualName", Culture);
        public static string LWWVirtualName => ResourceManager.GetString("LWWVirtualName", Culture);
        public static string AuthenticationFailure => ResourceManager.GetString("AuthenticationFailure", Culture);
        public static string CBBError => ResourceManager.GetString("CBBError", Culture);
        public static string CannotConnectToGCP => ResourceManager.GetString("CannotConnectToGCP", Culture);
        public static string CassetteEmpty => ResourceManager.GetString("CassetteEmpty", Culture);
        public static string CassetteNotInsertedProperly => ResourceManager.GetString("CassetteNotInsertedProperly", Culture);
        public static string CommsFailureX => ResourceManager.GetString("CommsFailureX", Culture);
        public static string ConnectionFailure => ResourceManager.GetString("ConnectionFailure", Culture);
        public static string CutterJam => ResourceManager.GetString("CutterJam", Culture);
        public static string CutterNeedsMaintenance => ResourceManager.GetString("CutterNeedsMaintenance", Culture);
        public static string CutterNotInstalled => ResourceManager.GetString("CutterNotInstalled", Culture);
        public static string DHCPFailure => ResourceManager.GetString("DHCPFailure", Culture);
        public static string DYMOBatteryTooLow => ResourceManager.GetString("DYMOBatteryTooLow", Culture);
        public static string DYMOCutterWrongPosition => ResourceManager.GetString("DYMOCutterWrongPosition", Culture);
        public static string DYMOMediaMissing => ResourceManager.GetString("DYMOMediaMissing", Culture);
        public static string DYMONotConnected => ResourceManager.GetString("DYMONotConnected", Culture);
        public static string DYMOPrintHeadError => ResourceManager.GetString("DYMOPrintHeadError", Culture);
        public static string DoorOpen => ResourceManager.GetString("DoorOpen", Culture);
        public static string EthernetFailure => ResourceManager.GetString("EthernetFailure", Culture);
        public static string InsufficientPowerToPrint => ResourceManager.GetString("InsufficientPowerToPrint", Culture);
        public static string InternetConnectionFailure => ResourceManager.GetString("InternetConnectionFailure", Culture);
        public static string LinkFailure => ResourceManager.GetString("LinkFailure", Culture);
        public static string LowBattery => ResourceManager.GetString("LowBattery", Culture);
        public static string LowBatteryCritical => ResourceManager.GetString("LowBatteryCritical", Culture);
        public static string LowThroughput => ResourceManager.GetString("LowThroughput", Culture);
        public static string NFCFailure => ResourceManager.GetString("NFCFailure", Culture);
        public static string NoCassetteInstalled => ResourceManager.GetString("NoCassetteInstalled", Culture);
        public static string NoErrorDetected => ResourceManager.GetString("NoErrorDetected", Culture);
        public static string PBBLowLevelError => ResourceManager.GetString("PBBLowLevelError", Culture);
        public static string PrintCancelled => ResourceManager.GetString("PrintCancelled", Culture);
        public static string PrintHeadOverheated => ResourceManager.GetString("PrintHeadOverheated", Culture);
        public static string PrinterJam => ResourceManager.GetString("PrinterJam", Culture);
        public static string ROMImageInvalid => ResourceManager.GetString("ROMImageInvalid", Culture);
        public static string SystemFailure => ResourceManager.GetString("SystemFailure", Culture);
        public static string TapeLow => ResourceManager.GetString("TapeLow", Culture);
        public static string USBFailure => ResourceManager.GetString("USBFailure", Culture);
        public static string UnknownCassetteType => ResourceManager.GetString("UnknownCassetteType", Culture);
        public static string WirelessConnectionIssueX => ResourceManager.GetString("WirelessConnectionIssueX", Culture);
        public static string WirelessInterfaceFailure => ResourceManager.GetString("WirelessInterfaceFailure", Culture);
    }

    /// <summary>
    /// Exception message texts, looked up from their own resource set through the same lazily
    /// created manager pattern as PrinterStatusLoc.
    /// </summary>
    public class PrinterExceptionsLoc
    {
        private static global::System.Resources.ResourceManager resourceMan;
        /// <summary>
        /// The base name differs from PrinterStatusLoc's, so these keys sit in a separate resource
        /// set and cannot collide with the status keys.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager => resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("DYMO.LabelAPI.Resources.Localization.PrinterExceptionsLoc", typeof(PrinterExceptionsLoc).Assembly));
        /// <summary>
        /// Independent of PrinterStatusLoc.Culture; a caller switching language must set the
        /// Culture of each class it reads, or leave all of them null to follow the UI culture.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture { get; set; }
        public static string DPEFailedToConnect => ResourceManager.GetString("DPEFailedToConnect", Culture);
        public static string DPEFailedToDisconnect => ResourceManager.GetString("DPEFailedToDisconnect", Culture);
        public static string DPENoCassetteInPrinter => ResourceManager.GetString("DPENoCassetteInPrinter", Culture);
        public static string DPEPrinterBusy => ResourceManager.GetString("DPEPrinterBusy", Culture);
        public static string DPEReadFailure => ResourceManager.GetString("DPEReadFailure", Culture);
    }

    /// <summary>
    /// Barcode validation messages: sixteen keys without a prefix, then fourteen IMail-prefixed
    /// keys, all read the same way by name.
    /// </summary>
    public class BarcodeValidationLoc
    {
        private static global::System.Resources.ResourceManager resourceMan;
        /// <summary>
        /// Code outside this class that reads ResourceManager, for example to call GetString with a
        /// culture it chooses, gets the same instance the getters use.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager => resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("DYMO.LabelAPI.Resources.Localization.BarcodeValidationLoc", typeof(BarcodeValidationLoc).Assembly));
        /// <summary>
        /// A culture with no barcode translations makes lookups fall back to the neutral resources
        /// rather than fail.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture { get; set; }
        public static string None => ResourceManager.GetString("None", Culture);
        public static string NoText => ResourceManager.GetString("NoText", Culture);
        public static string TooLong => ResourceManager.GetString("TooLong", Culture);
        public static string InvalidChar => ResourceManager.GetString("InvalidChar", Culture);
        public static string InvalidSyntax => ResourceManager.GetString("InvalidSyntax", Culture);
        public static string InvalidStartStop => ResourceManager.GetString("InvalidStartStop", Culture);
        public static string NumericOnly => ResourceManager.GetString("NumericOnly", Culture);
        public static string OddCount => ResourceManager.GetString("OddCount", Culture);
        public static string HasControl => ResourceManager.GetString("HasControl", Culture);
        public static string HasHighChars => ResourceManager.GetString("HasHighChars", Culture);
        public static string HasLowerCase => ResourceManager.GetString("HasLowerCase", Culture);
        public static string LibLength => ResourceManager.GetString("LibLength", Culture);
        public static string PlanetLength => ResourceManager.GetString("PlanetLength", Culture);
        public static string PostnetLength => ResourceManager.GetString("PostnetLength", Culture);
        public static string ECLevel => ResourceManager.GetString("ECLevel", Culture);
        public static string Unsupported => ResourceManager.GetString("Unsupported", Culture);
        public static string IMailBarStringIsNull => ResourceManager.GetString("IMailBarStringIsNull", Culture);
        public static string IMailByteConversionFailed => ResourceManager.GetString("IMailByteConversionFailed", Culture);
        public static string IMailCharacterRangeError => ResourceManager.GetString("IMailCharacterRangeError", Culture);
        public static string IMailCodewordConversionFailed => ResourceManager.GetString("IMailCodewordConversionFailed", Culture);
        public static string IMailLoadLibrary => ResourceManager.GetString("IMailLoadLibrary", Culture);
        public static string IMailRetrieveTableFailed => ResourceManager.GetString("IMailRetrieveTableFailed", Culture);
        public static string IMailRouteStringBadLength => ResourceManager.GetString("IMailRouteStringBadLength", Culture);
        public static string IMailRouteStringHasInvalidData => ResourceManager.GetString("IMailRouteStringHasInvalidData", Culture);
        public static string IMailRouteStringIsNull => ResourceManager.GetString("IMailRouteStringIsNull", Culture);
        public static string IMailSelfTestFailed => ResourceManager.GetString("IMailSelfTestFailed", Culture);
        public static string IMailTrackStringBadLength => ResourceManager.GetString("IMailTrackStringBadLength", Culture);
        public static string IMailTrackStringHasInvalidData => ResourceManager.GetString("IMailTrackStringHasInvalidData", Culture);
        public static string IMailTrackStringHasInvalidDigit2 => ResourceManager.GetString("IMailTrackStringHasInvalidDigit2", Culture);
        public static string IMailTrackStringIsNull => ResourceManager.GetString("IMailTrackStringIsNull", Culture);
    }

    /// <summary>
    /// Display names of the barcode size choices, from Auto to Large, in their own resource set.
    /// </summary>
    public class BarcodeSizesLoc
    {
        private static global::System.Resources.ResourceManager resourceMan;
        public static global::System.Resources.ResourceManager ResourceManager => resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("DYMO.LabelAPI.Resources.Localization.BarcodeSizesLoc", typeof(BarcodeSizesLoc).Assembly));
        public static global::System.Globalization.CultureInfo Culture { get; set; }
        /// <summary>
        /// ResourceManager finds each text by name, so the order of these properties has no effect
        /// on lookups.
        /// </summary>
        public static string Auto => ResourceManager.GetString("Auto", Culture);
        public static string Small => ResourceManager.GetString("Small", Culture);
        public static string SmallMedium => ResourceManager.GetString("SmallMedium", Culture);
        public static string Medium => ResourceManager.GetString("Medium", Culture);
        public static string Large => ResourceManager.GetString("Large", Culture);
    }

    /// <summary>
    /// Display names of label object kinds.
    /// </summary>
    public class LabelObjectNameLoc
    {
        /// <summary>
        /// global:: roots each System type at the top namespace, so a type or member named System
        /// inside these namespaces cannot change what these declarations refer to.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        public static global::System.Resources.ResourceManager ResourceManager => resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("DYMO.LabelAPI.Resources.Localization.LabelObjectNameLoc", typeof(LabelObjectNameLoc).Assembly));
        public static global::System.Globalization.CultureInfo Culture { get; set; }
        public static string Text => ResourceManager.GetString("Text", Culture);
        public static string Address => ResourceManager.GetString("Address", Culture);
        public static string Image => ResourceManager.GetString("Image", Culture);
        public static string Shape => ResourceManager.GetString("Shape", Culture);
        public static string Line => ResourceManager.GetString("Line", Culture);
        public static string Barcode => ResourceManager.GetString("Barcode", Culture);
        public static string QRCode => ResourceManager.GetString("QRCode", Culture);
        /// <summary>
        /// Within this class the simple name DateTime means this string property, so any use of
        /// System.DateTime in this class needs its qualified name.
        /// </summary>
        public static string DateTime => ResourceManager.GetString("DateTime", Culture);
        public static string Counter => ResourceManager.GetString("Counter", Culture);
        public static string CircularText => ResourceManager.GetString("CircularText", Culture);
    }

    /// <summary>
    /// A single display string, Custom, kept in its own resource set.
    /// </summary>
    public class CustomLabelLoc
    {
        private static global::System.Resources.ResourceManager resourceMan;
        public static global::System.Resources.ResourceManager ResourceManager => resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("DYMO.LabelAPI.Resources.Localization.CustomLabelLoc", typeof(CustomLabelLoc).Assembly));
        public static global::System.Globalization.CultureInfo Culture { get; set; }
        public static string Custom => ResourceManager.GetString("Custom", Culture);
    }
}

namespace DYMO.LabelAPI.Resources
{
    /// <summary> English resources (only aliased by callers). </summary>
    public class Resource_en
    {
    }
}
