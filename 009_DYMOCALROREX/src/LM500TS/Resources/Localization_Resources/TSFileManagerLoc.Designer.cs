namespace DYMO.CALROREX.LM500TS.Resources.Localization_Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    public class TSFileManagerLoc {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal TSFileManagerLoc() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("DYMO.CALROREX.LM500TS.Resources.Localization_Resources.TSFileManagerLoc", typeof(TSFileManagerLoc).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string Bytes {
            get {
                return ResourceManager.GetString("Bytes", resourceCulture);
            }
        }

        public static string ClipartCategory {
            get {
                return ResourceManager.GetString("ClipartCategory", resourceCulture);
            }
        }

        public static string KB {
            get {
                return ResourceManager.GetString("KB", resourceCulture);
            }
        }

        public static string LabelsCategory {
            get {
                return ResourceManager.GetString("LabelsCategory", resourceCulture);
            }
        }

        public static string MB {
            get {
                return ResourceManager.GetString("MB", resourceCulture);
            }
        }

        public static string MemoryAvailable {
            get {
                return ResourceManager.GetString("MemoryAvailable", resourceCulture);
            }
        }

        public static string MemoryUsedClipart {
            get {
                return ResourceManager.GetString("MemoryUsedClipart", resourceCulture);
            }
        }

        public static string MemoryUsedLabels {
            get {
                return ResourceManager.GetString("MemoryUsedLabels", resourceCulture);
            }
        }

        public static string NewFolderTitle {
            get {
                return ResourceManager.GetString("NewFolderTitle", resourceCulture);
            }
        }

        public static string PrinterDisconnectedError {
            get {
                return ResourceManager.GetString("PrinterDisconnectedError", resourceCulture);
            }
        }

        public static string PrinterDisconnectedErrorMessageTitle {
            get {
                return ResourceManager.GetString("PrinterDisconnectedErrorMessageTitle", resourceCulture);
            }
        }
    }
}
