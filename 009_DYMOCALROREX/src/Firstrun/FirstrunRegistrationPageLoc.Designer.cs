namespace DYMO.CALROREX.Firstrun {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    public class FirstrunRegistrationPageLoc {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal FirstrunRegistrationPageLoc() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("DYMO.CALROREX.Firstrun.FirstrunRegistrationPageLoc", typeof(FirstrunRegistrationPageLoc).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string RegistrationText_EMEA {
            get {
                return ResourceManager.GetString("RegistrationText_EMEA", resourceCulture);
            }
        }

        public static string RegistrationText_Other {
            get {
                return ResourceManager.GetString("RegistrationText_Other", resourceCulture);
            }
        }
    }
}
