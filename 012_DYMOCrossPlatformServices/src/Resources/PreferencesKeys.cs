/*
 * Holds preference key strings as compile-time constants in three static classes: per-object-type
 * default keys, application keys and a small shared set. Because they are const, their values are
 * copied into each calling assembly at compile time, so changing a value reaches another assembly
 * only after that assembly is rebuilt. The string value, not the constant's name, is what a lookup
 * by key matches, so renaming a constant changes no key while editing a value changes it.
 */
namespace DYMO.CrossPlatform.Services.Resources
{
    using global::System;
    using global::System.Linq;
    using global::System.Collections.Generic;
    using global::System.Text;
    using global::System.Threading.Tasks;
    using global::System.IO;
    using global::System.Net.Http;
    using global::System.Globalization;
    using global::System.Reflection;
    using global::DYMO.CrossPlatform.Common;
    using global::DYMO.CrossPlatform.Common.Interfaces;
    using global::DYMO.CrossPlatform.Common.Attributes;
    using global::DYMO.CrossPlatform.Services.Interfaces;
    using global::DYMO.CrossPlatform.Services.ServiceImplementations;
    using global::DYMO.CrossPlatform.Services.ServiceImplementations.UndoService;
    using global::DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
    using global::DYMO.CrossPlatform.Services.Wrappers;
    using global::DYMO.LabelAPI;
    using global::DYMO.LabelAPI.Interfaces;
    using global::DYMO.LabelAPI.Public.Interfaces;
    /// <summary>
    /// Each value is the constant's name prefixed with I, except QrCodeObjectDefaults, whose value
    /// spells QR in capitals.
    /// </summary>
    public static class LabelObjectPreferencesKeys
    {
        public const string AddressObjectDefaults = "IAddressObjectDefaults";
        public const string BarcodeObjectDefaults = "IBarcodeObjectDefaults";
        public const string CounterObjectDefaults = "ICounterObjectDefaults";
        public const string DateTimeObjectDefaults = "IDateTimeObjectDefaults";
        public const string ImageObjectDefaults = "IImageObjectDefaults";
        public const string LineObjectDefaults = "ILineObjectDefaults";
        public const string QrCodeObjectDefaults = "IQRCodeObjectDefaults";
        public const string ShapeObjectDefaults = "IShapeObjectDefaults";
        public const string TextObjectDefaults = "ITextObjectDefaults";
    }
    public static class PreferencesKeys
    {
        public const string AllKeys = "AllKeys";
        public const string CustomLabels = "CustomLabels";
        public const string DontShowHint = "DontShowHint";
        /// <summary>
        /// These three values are shorter than their constant names (FavClipArt, FavImages,
        /// FavLabels), so search stored data by the value, not the name.
        /// </summary>
        public const string FavoriteClipArt = "FavClipArt";
        public const string FavoriteImages = "FavImages";
        public const string FavoriteLabels = "FavLabels";
        public const string LastUsedCartridge = "LastUsedCartridge";
        public const string LastUsedLabelInfo = "LastUsedLabelInfo";
        /// <summary>
        /// LastUsedLabelInfo and LastUsedLabelInfoByPrinter are separate keys; neither is built
        /// from the other.
        /// </summary>
        public const string LastUsedLabelInfoByPrinter = "LastUsedLabelInfoByPrinter";
        public const string LastUsedPrinter = "LastUsedPrinter";
        public const string MeasurementUnits = "MeasurementUnits";
        public const string RecentClipArtAndImages = "RecentClipArtAndImages";
        public const string RecentDataFiles = "RecentDataFiles";
        public const string RecentLabelInfos = "RecentLabelInfos";
        public const string RecentLabels = "RecentLabels";
        /// <summary>
        /// UniqueUserID, like LastUsedPrinter above, has the same name as a member of
        /// IPrinterServicePreferences.
        /// </summary>
        public const string UniqueUserID = "UniqueUserID";
    }
    /// <summary>
    /// Kept apart from PreferencesKeys; IsFirstRun and DataCollectionAgreement share names with
    /// IPreferenceService and IPrinterServicePreferences properties.
    /// </summary>
    public static class SharedPreferencesKeys
    {
        public const string IsFirstRun = "IsFirstRun";
        public const string DataCollectionAgreement = "DataCollectionAgreement";
        public const string Language = "Language";
    }
}
