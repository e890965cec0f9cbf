/*
 * Exposes a tape printer to COM, adding a fixed printer type and the IsAutoCutSupported flag to
 * the members inherited from Printer. The same framework printer is passed to the base
 * constructor.
 */
using System;
using System.Runtime.InteropServices;

namespace DYMO.Label.Framework.Com
{
    [ComVisible(true)]
    [WrappedType(typeof(DYMO.Label.Framework.TapePrinter))]
    [Guid("18972073-649F-4e08-BBA5-D07379C52937")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class TapePrinter : Printer, ITapePrinter
    {
        readonly DYMO.Label.Framework.TapePrinter _tapePrinter;

        internal TapePrinter(DYMO.Label.Framework.TapePrinter tapePrinter)
            : base(tapePrinter)
        {
            _tapePrinter = tapePrinter;
        }

        /// <summary>
        /// A constant string naming the printer kind; the device is not queried.
        /// </summary>
        public string PrinterType
        {
            get
            {
                return "Tape";
            }
        }

        public bool IsAutoCutSupported
        {
            get
            {
                return _tapePrinter.IsAutoCutSupported;
            }
        }
    }
}
