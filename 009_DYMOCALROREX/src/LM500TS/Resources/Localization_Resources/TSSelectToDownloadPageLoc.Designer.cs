namespace DYMO.CALROREX.LM500TS.Resources.Localization_Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    public class TSSelectToDownloadPageLoc {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal TSSelectToDownloadPageLoc() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("DYMO.CALROREX.LM500TS.Resources.Localization_Resources.TSSelectToDownloadPageLoc", typeof(TSSelectToDownloadPageLoc).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string InvalidBarcodeBold_Multiple {
            get {
                return ResourceManager.GetString("InvalidBarcodeBold_Multiple", resourceCulture);
            }
        }

        public static string InvalidBarcodeBold_Single {
            get {
                return ResourceManager.GetString("InvalidBarcodeBold_Single", resourceCulture);
            }
        }

        public static string InvalidBarcodeNormal {
            get {
                return ResourceManager.GetString("InvalidBarcodeNormal", resourceCulture);
            }
        }

        public static string LabelName {
            get {
                return ResourceManager.GetString("LabelName", resourceCulture);
            }
        }

        public static string LabelsToDownloadText {
            get {
                return ResourceManager.GetString("LabelsToDownloadText", resourceCulture);
            }
        }

        public static string OversizedText_Multiple {
            get {
                return ResourceManager.GetString("OversizedText_Multiple", resourceCulture);
            }
        }

        public static string OversizedText_Single {
            get {
                return ResourceManager.GetString("OversizedText_Single", resourceCulture);
            }
        }
    }
}
