namespace DYMO.CALROREX.LM500TS.Resources.Localization_Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    public class TSDownloadLoc {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal TSDownloadLoc() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("DYMO.CALROREX.LM500TS.Resources.Localization_Resources.TSDownloadLoc", typeof(TSDownloadLoc).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string AvailableSpace {
            get {
                return ResourceManager.GetString("AvailableSpace", resourceCulture);
            }
        }

        public static string DownloadCancelled {
            get {
                return ResourceManager.GetString("DownloadCancelled", resourceCulture);
            }
        }

        public static string DownloadComplete {
            get {
                return ResourceManager.GetString("DownloadComplete", resourceCulture);
            }
        }

        public static string DownloadLabels {
            get {
                return ResourceManager.GetString("DownloadLabels", resourceCulture);
            }
        }

        public static string DownloadProgress {
            get {
                return ResourceManager.GetString("DownloadProgress", resourceCulture);
            }
        }
    }
}
