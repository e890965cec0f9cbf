/*
 * Holds shared constants for copy limits, unit conversion, Bluetooth and print-status timing,
 * macOS folder names and checkbox image names, plus an enum of print event categories.
 */
namespace DYMO.CrossPlatform.Common.Helpers
{
    public static class Constants
    {
        public const int MAX_NUM_COPIES = 500;
        /// <summary>
        /// Millimetres per inch: 2 inches × 25.4 gives 50.8 mm.
        /// </summary>
        public const float MMPERINCH = 25.4f;
        /// <summary>
        /// Centimetres per inch, one tenth of MMPERINCH.
        /// </summary>
        public const float CMPERINCH = 2.54f;
        /// <summary>
        /// Typographic points per inch, so 0.5 inch is 36 points.
        /// </summary>
        public const float POINTS = 72;
        /// <summary>
        /// 10000 ms equals ten seconds.
        /// </summary>
        public const int BT_TIMEOUT_MILLISECONDS = 10000;
        public const int PRINT_STATUS_INTERVAL_MILLISECONDS = 1000; // 1 second
        public const string MAC_LIBRARY = "Library";
        public const string DYMO_CONNECT = "DYMOConnect";
        public const string LOG_FOLDER_MAC = "Logs";

        public const string DEFAULT_ADDRESS = "DYMO\n100 Sample Road\nSpringfield, ST 00000";

        // CALROREX Image Names
        public const string CHECKBOX_ENABLED_CHECKED_IMAGE_NAME = "checkbox_enabled_checked";
        public const string CHECKBOX_ENABLED_UNCHECKED_IMAGE_NAME = "checkbox_enabled_unchecked";
        public const string CHECKBOX_DISABLED_CHECKED_IMAGE_NAME = "checkbox_disabled_checked";
        public const string CHECKBOX_DISABLED_UNCHECKED_IMAGE_NAME = "checkbox_disabled_unchecked";

        public const string RESOURCE = "Resource:";
        public const bool ENABLE_OLD_DESIGN_MANAGE_CONTACTS = true;
    }

    public enum EEventCategory
    {
        Print,
        WindowsSDKPrint,
        JavaScriptSDKPrint,
        AddInPrint,
    }
}
