namespace DYMO.CrossPlatform.Common.Helpers
{
	/// <summary>
	/// Process-wide settings of an SDK host that runs the library.
	/// </summary>
	public static class DYMOSDKHelper
	{
		public static bool IsSDKRunning { get; set; }
		public static EOperatingSystem Platform { get; set; }
	}
}
