namespace BeldaRex.Properties {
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
                    resourceMan = new global::System.Resources.ResourceManager("BeldaRex.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Looks up a localized string similar to Please select the address text to fix..
        /// </summary>
        internal static string IDS_AF_NOSELECTION_CAPTION {
            get { return ResourceManager.GetString("IDS_AF_NOSELECTION_CAPTION", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to No address was found in the document..
        /// </summary>
        internal static string IDS_ERR_NOADDRFOUND {
            get { return ResourceManager.GetString("IDS_ERR_NOADDRFOUND", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap af16 {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("af16", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap lw16 {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("lw16", resourceCulture))); }
        }
    }
}
