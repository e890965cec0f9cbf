using System;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Flags OR-ed onto Ready by CalrorexPrinter.UpdateAvalibilityStatus.
    /// </summary>
    [Flags]
    public enum CalrorexPrinterAvailabilityStatus
    {
        Ready = 0,
        Offline = 1,
        NoPaperInPrinter = 2,
        InvalidPaperInPrinter = 4,
        LabelNotSupported = 8,
        LabelMismatch = 16,
        LastPrintedLabelMismatch = 32,
    }
}
