namespace DYMO.CALROREX
{
    /// <summary>
    /// The web addresses the program opens; each one is an application setting.
    /// </summary>
    public static class WebSiteIntegration
    {
        public static string ManualsFolderUrl
        {
            get { return Properties.Settings.Default.ManualsFolderUrl; }
        }

        public static string ProductRegistrationUrl
        {
            get { return Properties.Settings.Default.ProductRegistrationUrl; }
        }

        public static string ProductImprovementUrl
        {
            get { return Properties.Settings.Default.ProductImprovementUrl; }
        }

        public static string BuyLabelsUrl
        {
            get { return Properties.Settings.Default.BuyLabelsUrl; }
        }

        public static string TechnicalSupportUrl
        {
            get { return Properties.Settings.Default.TechnicalSupportUrl; }
        }

        public static string DymoStampsUrl
        {
            get { return Properties.Settings.Default.DymoStampsUrl; }
        }

        public static string RssNewsFeedUrl
        {
            get { return Properties.Settings.Default.RssNewsFeedUrl; }
        }
    }
}
