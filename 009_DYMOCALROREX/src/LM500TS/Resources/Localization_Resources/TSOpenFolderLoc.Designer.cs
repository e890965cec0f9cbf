namespace DYMO.CALROREX.LM500TS.Resources.Localization_Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    public class TSOpenFolderLoc {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal TSOpenFolderLoc() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("DYMO.CALROREX.LM500TS.Resources.Localization_Resources.TSOpenFolderLoc", typeof(TSOpenFolderLoc).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string DownloadFolderName {
            get {
                return ResourceManager.GetString("DownloadFolderName", resourceCulture);
            }
        }

        public static string EmptyFolderMessage {
            get {
                return ResourceManager.GetString("EmptyFolderMessage", resourceCulture);
            }
        }

        public static string ExistingFolderMessage {
            get {
                return ResourceManager.GetString("ExistingFolderMessage", resourceCulture);
            }
        }

        public static string ExistingFolderTitle {
            get {
                return ResourceManager.GetString("ExistingFolderTitle", resourceCulture);
            }
        }

        public static string NewFolderTitle {
            get {
                return ResourceManager.GetString("NewFolderTitle", resourceCulture);
            }
        }
    }
}
