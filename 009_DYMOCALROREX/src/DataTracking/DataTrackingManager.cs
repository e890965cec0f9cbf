using System.IO;

namespace DYMO.CALROREX.DataTracking
{
	/// <summary>
	/// Where the usage tracking files live: the settings and one history file per tracking source.
	/// </summary>
	public static class DataTrackingManager
	{
		public static string TrackingFolder
		{
			get { return Path.Combine(App.AppSettingsFolder, "DataTracking"); }
		}

		public static string GetPersistentFileName(string sourceName)
		{
			Directory.CreateDirectory(TrackingFolder);
			return Path.Combine(TrackingFolder, sourceName + ".xml");
		}

		public static CALROREXTrackInfo CreateTrackInfo()
		{
			return new CALROREXTrackInfo();
		}
	}
}
