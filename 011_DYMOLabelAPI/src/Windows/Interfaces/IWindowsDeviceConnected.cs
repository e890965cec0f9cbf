/*
 * Exposes whether a printer is networked and whether Windows sees it connected, with a change
 * event.
 */
namespace DYMO.LabelAPI.Windows.Interfaces
{
    public interface IWindowsDeviceConnected
    {
        bool IsNetworkPrinter { get; }

        bool IsWindowsConnected { get; }
        event System.EventHandler<bool> IsWindowsConnectedChanged;
    }
}
