/*
 * Printer events: a change carrying the old and new printers, a connection change carrying an
 * IPrinterCommunication, and the list of available printers.
 */
using System.Collections.Generic;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.CrossPlatform.Services.Events
{
    public class PrinterChange
    {
        /// <summary>
        /// Both properties are settable and start as null, so subscribers should handle a missing
        /// old or new printer.
        /// </summary>
        public IPrinter OldPrinter { get; set; }
        public IPrinter NewPrinter { get; set; }

    }

    public class PrinterChangedEvent : ServiceImplementations.EventService.DYMOEvent<PrinterChange>
    {
    }

    public class PrinterConnectionChangedEvent : ServiceImplementations.EventService.DYMOEvent<IPrinterCommunication>
    {
    }


    public class AvailablePrintersChangedEvent : ServiceImplementations.EventService.DYMOEvent<IEnumerable<IPrinter>>
    {
    }
}
