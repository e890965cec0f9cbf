/*
 * Printer properties shared by every family (name, driver, connection, resolutions, dummy and
 * auto-cut flags). Three sub-interfaces each expose CompatiblePapers, typed to the paper kind that
 * family uses: DZ consumables, continuous tape, or die-cut labels.
 */
using System.Collections.Generic;

using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    public interface IDYMOPrinter
    {
        string Name { get; }

        string DriverName { get;}

        bool IsConnected { get; }

        IEnumerable<Resolution> Resolutions { get; }

        bool IsDummy { get; }

        bool IsAutoCutSupported { get; }
    }

    public interface IDYMODZPrinter : IDYMOPrinter
    { 
        PrinterPapers<DZConsumable> CompatiblePapers { get; } 
    }

    public interface IDYMOTapePrinter : IDYMOPrinter
    {
        PrinterPapers<ContinuousPaperInfo> CompatiblePapers { get; }
    }

    public interface IDYMOLabelWriterPrinter : IDYMOPrinter
    {
        PrinterPapers<DieCutPaperInfo> CompatiblePapers { get; }
    }
}
