using System;
using System.Diagnostics;
using System.Net;

namespace DYMO.CALROREX
{
    /// <summary>
    /// The software update folder (Settings.SoftwareUpdateFolderUrl) holds the installation kit and
    /// a version.txt naming the kit's version.
    /// </summary>
    public static class SoftwareUpdate
    {
        public const string VersionFileName = "version.txt";

        /// <summary>
        /// The version offered in the folder, or null when it cannot be read.
        /// </summary>
        public static Version GetAvailableVersion(string folderUrl)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    return new Version(client.DownloadString(folderUrl + VersionFileName).Trim());
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("SoftwareUpdate.GetAvailableVersion({0}): {1}", folderUrl, ex.Message);
                return null;
            }
        }

        public static bool IsNewVersionAvailable(string folderUrl, Version currentVersion)
        {
            Version available = GetAvailableVersion(folderUrl);
            return available != null && available > currentVersion;
        }
    }
}
