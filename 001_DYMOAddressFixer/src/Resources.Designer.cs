namespace DYMO.AddressFixer {
    using System.Globalization;
    using System.Resources;

    /// <summary>
    ///   Resources of Resources.resx.
    /// </summary>
    internal class Resources {
        private static readonly ResourceManager resourceMan = new ResourceManager("DYMO.AddressFixer.Resources", typeof(Resources).Assembly);

        internal static CultureInfo Culture { get; set; }

        /// <summary>
        ///   Looks up the mixed-case replacements, "key|value|key|value...".
        /// </summary>
        internal static string MixCaseDict {
            get {
                return resourceMan.GetString("MixCaseDict", Culture);
            }
        }
    }
}
