using System.Linq;


namespace DYMO.CALROREX.SDK
{
    //
    // Represents a list of printers connected to the machine
    //
    // void Refresh() : Refreshes the list to retrieve the latest printers and printer information
    // IDLSPrinter Printer(int index) : Retrieves the printer from the list by its index
    // IDLSPrinter PrinterByName(string name) : Retrieves the printer from the list by the printer name
    interface IDLSPrinterList
    {
        int Count { get; }
        /// <summary>
        /// Call this before Count or an index lookup so they reflect the printers attached now.
        /// </summary>
        void Refresh();
        IDLSPrinter Printer(int index);
        /// <summary>
        /// Looks a printer up by its Name instead of by a position that can change after Refresh.
        /// </summary>
        IDLSPrinter PrinterByName(string name);
    }
}
