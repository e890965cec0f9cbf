using System.Linq;
using System.Printing;

namespace DYMO.LabelAPI.Windows.Helpers
{
    /// <summary>
    /// Spooler facts about a printer the communication classes need.
    /// </summary>
    internal static class PrinterHelpers
    {
        /// <summary>
        /// True for a printer shared by another computer (a print queue connection): its device
        /// cannot be reached here, so its connection is not polled.
        /// </summary>
        public static bool IsSharedPrinter(BaseLegacyPrinterCommunication communication)
        {
            using (var server = new LocalPrintServer())
            {
                return server.GetPrintQueues(new[] { EnumeratedPrintQueueTypes.Connections }).Any(q => q.FullName == communication.PrinterName);
            }
        }
    }
}
