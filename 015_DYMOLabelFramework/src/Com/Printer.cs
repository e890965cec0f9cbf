/*
 * Wraps a framework printer for COM clients, forwarding name, model and connection state.
 * CreatePrintJob passes this wrapper to PrintJob, which gets the framework printer back out of it.
 * LabelWriterPrinter and TapePrinter derive from this class and supply their own PrinterType.
 */
using System;
using System.Runtime.InteropServices;
using DYMO.Common;

namespace DYMO.Label.Framework.Com
{
    [ComVisible(true)]
    [WrappedType(typeof(DYMO.Label.Framework.Printer))]
    [Guid("AA99CA7F-7EEE-4d82-B102-99A1659EF6B8")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class Printer : IPrinter
    {
        private readonly DYMO.Label.Framework.Printer _frameworkPrinter;

        /// <summary>
        /// Lets code inside the assembly reach the framework printer behind a COM wrapper.
        /// </summary>
        internal DYMO.Label.Framework.Printer FrameworkPrinter
        {
            get
            {
                return _frameworkPrinter;
            }
        }

        internal Printer(DYMO.Label.Framework.Printer printer)
        {
            _frameworkPrinter = printer;
        }

        public string Name
        {
            get
            {
                return _frameworkPrinter.Name;
            }
        }

        public string ModelName
        {
            get
            {
                return _frameworkPrinter.ModelName;
            }
        }

        public bool IsConnected
        {
            get
            {
                return _frameworkPrinter.IsConnected;
            }
        }
        public bool IsLocal
        {
            get
            {
                return _frameworkPrinter.IsLocal;
            }
        }

        /// <summary>
        /// The base getter always throws NotImplementedException; LabelWriterPrinter and
        /// TapePrinter declare their own PrinterType returning "LabelWriter" and "Tape".
        /// </summary>
        public string PrinterType
        {
            [NoCoverage]
            get
            {
                throw new NotImplementedException("should be reimplemented in subclasses");
            }
        }

        /// <summary>
        /// Each call makes a new PrintJob for this printer with the given parameters.
        /// </summary>
        public IPrintJob CreatePrintJob(IPrintParams printParams)
        {
            return new PrintJob(this, printParams);
        }
    }
}
