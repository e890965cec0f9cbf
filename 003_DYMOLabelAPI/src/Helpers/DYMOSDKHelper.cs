/*
 * Holds process-wide static settings: an SDK-running flag, an x86 load flag and a printing-support
 * assembly.
 */
namespace DYMO.LabelAPI.Helpers
{
    using System.Reflection;

    public class DYMOSDKHelper
    {
        public static bool IsSDKRunning { get; set; }
        public static bool ForceLoadPrintingSupportx86 { get; set; }
        public static Assembly PrintingSupportAssembly { get; set; }

    }
}
