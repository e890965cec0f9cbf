namespace RenvoRix.Properties {
    // Strongly-typed resource class in the form ResGen writes it.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    resourceMan = new global::System.Resources.ResourceManager("RenvoRix.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        ///   Looks up a localized string similar to Label Add-In.
        /// </summary>
        internal static string IDS_ADDIN_NAME {
            get { return ResourceManager.GetString("IDS_ADDIN_NAME", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Please select the cells with the addresses to print..
        /// </summary>
        internal static string IDS_ERR_NOSELECTION {
            get { return ResourceManager.GetString("IDS_ERR_NOSELECTION", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The selection has more than {0} rows. Please select fewer rows..
        /// </summary>
        internal static string IDS_ERR_EXCEEDRANGE {
            get { return ResourceManager.GetString("IDS_ERR_EXCEEDRANGE", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The selected cells are blank..
        /// </summary>
        internal static string IDS_ERR_BLANKSELECTION {
            get { return ResourceManager.GetString("IDS_ERR_BLANKSELECTION", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap lw16 {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("lw16", resourceCulture))); }
        }
    }
}
