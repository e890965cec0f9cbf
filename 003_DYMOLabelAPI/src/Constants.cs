namespace DYMO.LabelAPI
{
    /// <summary>
    /// Shared constants.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// If the file has this extension, the file is a custom label file.
        /// </summary>
        public const string LABEL_FILE_EXTENSION = ".label";

        /// <summary>
        /// If the file has this extension, the file is an official Dymo label file.
        /// </summary>
        public const string OFFICIAL_FILE_EXTENSION = ".dlabel";

        /// <summary>
        /// Printer name for mls
        /// </summary>
        public const string MLS_PRINTER_DRIVER_NAME = "DYMO MobileLabeler";

        /// <summary>
        /// Printer name filter used to check if the printer is DYMO printer.
        /// </summary>
        public const string PRINTER_NAME_FILTER = "DYMO";

        /// <summary>
        /// Printer name for LabelWriter Wireless.
        /// </summary>
        public const string LW_WIRELESS_DRIVER_NAME = "DYMO LabelWriter Wireless";

        /// <summary>
        /// Printer name for 450.
        /// </summary>
        public const string LW_450_DRIVER_NAME = "DYMO LabelWriter 450";

        /// <summary>
        /// Printer name for 4XL.
        /// </summary>
        public const string LW_4XL_DRIVER_NAME = "DYMO LabelWriter 4XL";

        /// <summary>
        /// Printer name for 450 Turbo.
        /// </summary>
        public const string LW_450_TURBO_DRIVER_NAME = "DYMO LabelWriter 450 Turbo";

        /// <summary>
        /// Printer name for 450 Twin.
        /// </summary>
        public const string LW_450_TWIN_TURBO_DRIVER_NAME = "DYMO LabelWriter 450 Twin Turbo";

        /// <summary>
        /// Printer name for 450 DUO Label.
        /// </summary>
        public const string LW_450_DUO_LABEL_DRIVER_NAME = "DYMO LabelWriter 450 DUO Label";

        /// <summary>
        /// Printer name for 450 DUO Tape.
        /// </summary>
        public const string LW_450_DUO_TAPE_DRIVER_NAME = "DYMO LabelWriter 450 DUO Tape";

        /// <summary>
        /// Printer name for 550.
        /// </summary>
        public const string LW_550_DRIVER_NAME = "DYMO LabelWriter 550";

        /// <summary>
        /// Printer name for 550 Turbo.
        /// </summary>
        public const string LW_550_TURBO_DRIVER_NAME = "DYMO LabelWriter 550 Turbo";

        /// <summary>
        /// Printer name for 5XL.
        /// </summary>
        public const string LW_5XL_DRIVER_NAME = "DYMO LabelWriter 5XL";

        /// <summary>
        /// Printer name for 550 Pro.
        /// </summary>
        public const string LW_550_PRO_DRIVER_NAME = "DYMO LabelWriter 550 Pro";

        /// <summary>
        /// Printer name for 550 Twin.
        /// </summary>
        public const string LW_550_TWIN_DRIVER_NAME = "DYMO LabelWriter 550 Twin Pro";

        /// <summary>
        /// Printer name for 5XL Pro.
        /// </summary>
        public const string LW_5XL_PRO_DRIVER_NAME = "DYMO LabelWriter 5XL Pro";

        /// <summary>
        /// Printer name for LM 420P.
        /// </summary>
        public const string LM_420P_DRIVER_NAME = "DYMO LabelManager 420P";

        /// <summary>
        /// Printer name for LM 280.
        /// </summary>
        public const string LM_280_DRIVER_NAME = "DYMO LabelManager 280";

        /// <summary>
        /// Printer name for ML 500ts.
        /// </summary>
        public const string LM_500TS_DRIVER_NAME = "DYMO LabelManager 500TS";

        /// <summary>
        /// Printer name for LM PnP.
        /// </summary>
        public const string LM_PNP_DRIVER_NAME = "DYMO LabelManager PnP";

        /// <summary>
        /// Printer name for LM Wireless PnP.
        /// </summary>
        public const string LM_PNP_WIRELESS_DRIVER_NAME = "DYMO LabelManager Wireless PnP";

        /// <summary>
        /// Number of seconds to perform bunjour sacn for dymo printers.
        /// </summary>
        public const int BONJOUR_SCAN_SECONDS = 10;

        /// <summary>
        /// Plastic material.
        /// </summary>
        public const string DURABLE_MATERIAL = "Durable";

        /// <summary>
        /// Default values.
        /// </summary>
        public const string UPDATE = "UpdateValues";

        /// <summary>
        /// Low label threshold.
        /// </summary>
        public const int LOW_LABEL_THRESHOLD = 20;
    }
}
