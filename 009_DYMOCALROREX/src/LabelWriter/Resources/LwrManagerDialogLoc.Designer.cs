namespace DYMO.CALROREX.LabelWriter.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    public class LwrManagerDialogLoc {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal LwrManagerDialogLoc() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("DYMO.CALROREX.LabelWriter.Resources.LwrManagerDialogLoc", typeof(LwrManagerDialogLoc).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string Options_Tooltip {
            get {
                return ResourceManager.GetString("Options_Tooltip", resourceCulture);
            }
        }
    }
}
