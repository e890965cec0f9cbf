/*
 * Empty result type returned by the end-of-print-job command.
 */
namespace DYMO.PrinterCommands {
    public class EndOfPrintJob {
    }
}
