// String resources of the data import: file-picker filter and column names.
namespace DYMO.LabelAPI.Resources.Localization
{
    public class DataLoc
    {
        private static global::System.Resources.ResourceManager resourceMan;
        /// <summary>
        /// The manager is created on first access and reused after that; its base name must match
        /// the embedded resource name.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager => resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("DYMO.LabelAPI.Resources.Localization.DataLoc", typeof(DataLoc).Assembly));
        /// <summary>
        /// Null means lookups use the current UI culture; GetString returns null for a missing key.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture { get; set; }
        public static string AllFiles => ResourceManager.GetString("AllFiles", Culture);
        public static string Column => ResourceManager.GetString("Column", Culture);
    }
}
