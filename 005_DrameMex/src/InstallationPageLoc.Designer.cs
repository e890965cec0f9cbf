namespace DrameMex
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strings of InstallationPageLoc.resx.
    /// </summary>
    public class InstallationPageLoc
    {
        private static readonly ResourceManager ResourceManager = new ResourceManager("DrameMex.InstallationPageLoc", typeof(InstallationPageLoc).Assembly);

        public static CultureInfo Culture { get; set; }

        public static string Install_Progress_1
        {
            get { return ResourceManager.GetString("Install_Progress_1", Culture); }
        }

        public static string Install_Success_1
        {
            get { return ResourceManager.GetString("Install_Success_1", Culture); }
        }

        public static string Install_Error_1
        {
            get { return ResourceManager.GetString("Install_Error_1", Culture); }
        }

        public static string Error_NoResolveData
        {
            get { return ResourceManager.GetString("Error_NoResolveData", Culture); }
        }

        public static string Error_NoPrinterData
        {
            get { return ResourceManager.GetString("Error_NoPrinterData", Culture); }
        }

        public static string Error_NoDriverForModel
        {
            get { return ResourceManager.GetString("Error_NoDriverForModel", Culture); }
        }
    }
}
