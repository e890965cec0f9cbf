namespace DYMO.CALROREX.MobileLabeler.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    public class MlsManagerDialogLoc {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal MlsManagerDialogLoc() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("DYMO.CALROREX.MobileLabeler.Resources.MlsManagerDialogLoc", typeof(MlsManagerDialogLoc).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string Form_Title {
            get {
                return ResourceManager.GetString("Form_Title", resourceCulture);
            }
        }
    }
}
