/*
 * Shows a modal alert with the title, the text and one localized OK button, and returns once it is
 * dismissed.
 */
using MonoMac.AppKit;

namespace DYMO.CALROREX.Printing.Host
{
    static class Utils
    {
        internal static void ShowMessage(string title, string text)
        {
            using (var alert = NSAlert.WithMessage(title, StringsMac.LocalizedString("SettingsOK"), null, null, text))
            {
                alert.RunModal();
            }
        }
    }
}
