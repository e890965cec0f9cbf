namespace DYMO.CALROREX.LM500TS.Resources.Localization_Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    public class TSSelectDataFilePageLoc {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal TSSelectDataFilePageLoc() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("DYMO.CALROREX.LM500TS.Resources.Localization_Resources.TSSelectDataFilePageLoc", typeof(TSSelectDataFilePageLoc).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string EmptyDataFileMessage {
            get {
                return ResourceManager.GetString("EmptyDataFileMessage", resourceCulture);
            }
        }

        public static string EmptyDataFileTitle {
            get {
                return ResourceManager.GetString("EmptyDataFileTitle", resourceCulture);
            }
        }

        public static string MaximumDataFileWarningMessage {
            get {
                return ResourceManager.GetString("MaximumDataFileWarningMessage", resourceCulture);
            }
        }

        public static string MaximumDataFileWarningMessageTitle {
            get {
                return ResourceManager.GetString("MaximumDataFileWarningMessageTitle", resourceCulture);
            }
        }
    }
}
