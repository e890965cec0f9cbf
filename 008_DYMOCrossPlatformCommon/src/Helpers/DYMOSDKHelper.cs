using System.Reflection;

namespace DYMO.CrossPlatform.Common.Helpers
{
	/// <summary>
	/// Holds process-wide static settings of an SDK host that runs the library, shared by all callers
	/// (the one class for 008's and 003's callers).
	/// </summary>
	public class DYMOSDKHelper
	{
		public static bool IsSDKRunning { get; set; }
		public static EOperatingSystem Platform { get; set; }
		public static bool ForceLoadPrintingSupportx86 { get; set; }
		public static Assembly PrintingSupportAssembly { get; set; }
	}
}
