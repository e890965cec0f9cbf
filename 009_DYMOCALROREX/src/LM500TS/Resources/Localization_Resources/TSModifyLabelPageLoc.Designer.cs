namespace DYMO.CALROREX.LM500TS.Resources.Localization_Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    public class TSModifyLabelPageLoc {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal TSModifyLabelPageLoc() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("DYMO.CALROREX.LM500TS.Resources.Localization_Resources.TSModifyLabelPageLoc", typeof(TSModifyLabelPageLoc).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string AlignmentCenter {
            get {
                return ResourceManager.GetString("AlignmentCenter", resourceCulture);
            }
        }

        public static string AlignmentLeft {
            get {
                return ResourceManager.GetString("AlignmentLeft", resourceCulture);
            }
        }

        public static string AlignmentRight {
            get {
                return ResourceManager.GetString("AlignmentRight", resourceCulture);
            }
        }

        public static string BorderStyleNone {
            get {
                return ResourceManager.GetString("BorderStyleNone", resourceCulture);
            }
        }

        public static string LayoutDirHorizontal {
            get {
                return ResourceManager.GetString("LayoutDirHorizontal", resourceCulture);
            }
        }

        public static string LayoutDirMirror {
            get {
                return ResourceManager.GetString("LayoutDirMirror", resourceCulture);
            }
        }

        public static string LayoutDirVertical {
            get {
                return ResourceManager.GetString("LayoutDirVertical", resourceCulture);
            }
        }

        public static string MillimeterSuffix {
            get {
                return ResourceManager.GetString("MillimeterSuffix", resourceCulture);
            }
        }
    }
}
