namespace DYMO.Label.Framework
{
    /// <summary>
    /// Global settings shared by the framework.
    /// </summary>
    public static class Globals
    {
        /// <summary>
        /// Gets or sets web proxy used when the framework loads resources from the web.
        /// </summary>
        public static System.Net.IWebProxy WebProxy { get; set; }
    }
}
