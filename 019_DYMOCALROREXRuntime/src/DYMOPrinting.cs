/*
 * Forwards print-job calls to an object created from a separately loaded assembly, whose path is
 * resolved for the current process bitness in the static constructor. The object is held as
 * dynamic, so each forwarded call is bound at run time and a wrong member name or signature fails
 * only when it is invoked.
 */
using System;
using System.Diagnostics;
using System.Printing;
using System.Reflection;

namespace DYMO.CALROREX.Runtime
{
    public static class DYMOPrinting
    {
        private const string ASSEMBLY_NAME = "DYMOPrinting.dll";
        static DYMOPrinting()
        {
            var location = Helpers.GetAssemblyLocationFor3264Component(ASSEMBLY_NAME);

            Trace.TraceInformation(string.Format("Loading native printing lib from {0}", location));
            try
            {
                var assembly = Assembly.LoadFrom(location);

                // Assembly.CreateInstance returns null when the type name is not found, and each
                // forwarding method would then fail on a null target.
                _nativePrintingLib = assembly.CreateInstance("DYMOPrinting.DYMOPrinting");
            }
            catch (Exception ex)
            {
                Trace.TraceInformation(ex.ToString());

                // An exception leaving a static constructor makes every later use of this class
                // throw TypeInitializationException.
                throw ex;
            }
        }

        public static bool AddLabelToPrintJob(string printName, IntPtr hBitmap, string printTicketXML, double originHeight, double originWidth)
        {
            return _nativePrintingLib.AddLabelToPrintJob(printName, hBitmap, printTicketXML, originHeight, originWidth);
        }

        public static bool AddLabelToXpsPrintJob(string printName, IntPtr hBitmap, string printTicketXML, string xpsFileName)
        {
            return _nativePrintingLib.AddLabelToXpsPrintJob(printName, hBitmap, printTicketXML, xpsFileName);
        }

        public static void EndPrintJob()
        {
            _nativePrintingLib.EndPrintJob();
        }

        private static dynamic _nativePrintingLib;
    }
}
