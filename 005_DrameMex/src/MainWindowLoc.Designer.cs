namespace DrameMex
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strings of MainWindowLoc.resx.
    /// </summary>
    public class MainWindowLoc
    {
        private static readonly ResourceManager ResourceManager = new ResourceManager("DrameMex.MainWindowLoc", typeof(MainWindowLoc).Assembly);

        public static CultureInfo Culture { get; set; }

        public static string Footer_Next
        {
            get { return ResourceManager.GetString("Footer_Next", Culture); }
        }

        public static string Footer_Finish
        {
            get { return ResourceManager.GetString("Footer_Finish", Culture); }
        }
    }
}
