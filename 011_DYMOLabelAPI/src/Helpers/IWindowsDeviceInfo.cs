/*
 * Lets callers ask whether a Windows printer is shared.
 */
namespace DYMO.LabelAPI.Helpers
{
    public interface IWindowsDeviceInfo
    {
        bool IsSharedPrinter { get; }
    }
}
