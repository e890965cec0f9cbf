/*
 * Exposes a LabelWriter printer to COM, adding a fixed printer type and the IsTwinTurbo flag to
 * the members inherited from Printer. The same framework printer is passed to the base
 * constructor.
 */
using System;
using System.Runtime.InteropServices;

namespace DYMO.Label.Framework.Com
{
    [ComVisible(true)]
    [WrappedType(typeof(DYMO.Label.Framework.LabelWriterPrinter))]
    [Guid("A166BA44-6D52-4d16-A2C8-E4346BFE4AA1")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class LabelWriterPrinter : Printer, ILabelWriterPrinter
    {
        private readonly DYMO.Label.Framework.LabelWriterPrinter _labelWriterPrinter;

        internal LabelWriterPrinter(DYMO.Label.Framework.LabelWriterPrinter labelWriterPrinter)
            : base(labelWriterPrinter)
        {
            _labelWriterPrinter = labelWriterPrinter;
        }

        /// <summary>
        /// A constant string naming the printer kind; the device is not queried.
        /// </summary>
        public string PrinterType
        {
            get
            {
                return "LabelWriter";
            }
        }

        /// <summary>
        /// Forwarded to the framework printer on every read.
        /// </summary>
        public bool IsTwinTurbo
        {
            get
            {
                return _labelWriterPrinter.IsTwinTurbo;
            }
        }
    }
}
