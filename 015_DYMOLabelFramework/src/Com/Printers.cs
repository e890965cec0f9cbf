/*
 * Exposes the framework printer list to COM as an enumerable, indexable and searchable collection.
 * Every printer handed out is wrapped by WrapperFactory at the moment it is requested, so repeated
 * reads give new wrapper objects.
 */
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;

namespace DYMO.Label.Framework.Com
{
    [ComVisible(true)]
    [Guid("FFEE7D3A-7377-4dcb-AE81-258441F2EB37")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class Printers : IPrinters
    {
        private readonly DYMO.Label.Framework.Printers _printers;

        /// <summary>
        /// Creates its own framework printer list; the other constructor wraps one supplied by the
        /// caller.
        /// </summary>
        public Printers()
        {
            _printers = new DYMO.Label.Framework.Printers();
        }

        public Printers(DYMO.Label.Framework.Printers printers)
        {
            _printers = printers;
        }

        public IEnumerator GetEnumerator()
        {
            // Select is lazy, so each printer is wrapped only when the enumerator reaches it.
            return _printers.Select(p => WrapperFactory<Printer>.Create(p)).GetEnumerator();
        }

        public int Count
        {
            get
            {
                // LINQ Count may enumerate the whole framework list on every call.
                return _printers.Count();
            }
        }

        public IPrinter this[int index]
        {
            get
            {
                // ElementAt walks to the index; with 2 printers, index 2 or -1 throws
                // ArgumentOutOfRangeException.
                return WrapperFactory<Printer>.Create(_printers.ElementAt(index));
            }
        }

        /// <summary>
        /// The framework lookup result is wrapped directly.
        /// </summary>
        public IPrinter GetPrinterByName(string printerName)
        {
            return WrapperFactory<Printer>.Create(_printers.GetPrinterByName(printerName));
        }

        public bool Contains(string printerName)
        {
            return _printers.Contains(printerName); 
        }
    }
}
