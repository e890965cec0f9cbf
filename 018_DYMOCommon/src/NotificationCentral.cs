/*
 * Declares handler signatures for notifications and printer-name connection events, plus the kinds
 * of printer status change.
 */
namespace DYMO.Common
{
    public delegate void NotificationHandler(Notification n);
    public delegate void PrinterConnectionEventHandler(string printerName);

    public enum EPrinterStatusChanged
    {
        Unknown,
        Added,
        Deleted,
        Connected,
        Disconnected
    }
}
