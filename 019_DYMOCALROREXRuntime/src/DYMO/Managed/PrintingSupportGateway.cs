/*
 * Forwards printer queries and printer control calls, through reflection, to a type of the same
 * full name in a separately loaded assembly. The static constructor loads that assembly and caches
 * the type once per AppDomain. Each public method then looks up a public static method named after
 * itself, invokes it with no target and casts the result back. Arguments go across positionally as
 * an object array, so each target must take the same parameters in the same order.
 */
namespace DYMO.Managed
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Reflection;
    
    using DYMO.Common;
    using DYMO.Common.PrinterSupport;
    using DYMO.Common.PrinterSupport.Interfaces;
    using DYMO.CALROREX.Runtime;
    using DYMO.CALROREX.Runtime.PrinterSupport;
    using DYMO.CALROREX.Runtime.PrinterSupport.Interfaces;
    
    public class PrintingSupportGateway
    {
        private const string ASSEMBLY_NAME = "PrintingSupportLibrary.dll";
        static Type _printerSupportGatewayType;

        /// <summary>
        /// Runs once before first use. A load failure is traced and rethrown. Because it escapes a
        /// static constructor, it surfaces as TypeInitializationException, and the CLR rethrows
        /// that on every later use of the class without retrying the load.
        /// </summary>
        static PrintingSupportGateway()
        {
            string dllFilePath = Helpers.GetAssemblyLocationFor3264Component(ASSEMBLY_NAME);
            Trace.TraceInformation(string.Format("Loading printing lib from {0}", dllFilePath));
            try
            {
                var assembly = Assembly.LoadFrom(dllFilePath);
                _printerSupportGatewayType = assembly.GetType("DYMO.Managed.PrintingSupportGateway");
            }
            catch(Exception e)
            {
                Trace.TraceInformation(e.ToString());
                throw e;
            }
        }

        public static List<InstalledPrinter> GetPrinters()
        {
            var uglyResult = GetStaticMethod("GetPrinters").Invoke(null, null);
            // The as-cast gives null, not an exception, when the returned object is not a
            // List<InstalledPrinter>.
            return uglyResult as List<InstalledPrinter>;
        }

        public static bool IsPrinterConnected(string printerName)
        {
            // This unboxing cast throws if the target returns null or a non-bool. Exceptions
            // raised inside any target reach callers of this class wrapped in
            // TargetInvocationException.
            return (bool)GetStaticMethod("IsPrinterConnected").Invoke(null, new Object[] { printerName });
        }

        public static bool IsPrinterLocal(string printerName)
        {
            return (bool)GetStaticMethod("IsPrinterLocal").Invoke(null, new Object[] { printerName });
        }

        public static bool IsPrinterNetworked(string printerName)
        {
            return (bool)GetStaticMethod("IsPrinterNetworked").Invoke(null, new Object[] { printerName });
        }

        public static string GetPrinterDriverName(string printerName)
        {
            return (string)GetStaticMethod("GetPrinterDriverName").Invoke(null, new Object[] { printerName });
        }
        
		public static List<IDriverPaperInfo> GetPrinterPaperInfos(InstalledPrinter printer)
		{
            var uglyResult = GetStaticMethod("GetPrinterPaperInfos").Invoke(null, new Object[] { printer });
            // As with GetPrinters, a result of another type becomes null rather than throwing.
            return uglyResult as List<IDriverPaperInfo>;	
		}

        public static string GetLabelWriterStatus(string printerName, bool hasRollSwitching)
		{
            return (string)GetStaticMethod("GetLabelWriterStatus").Invoke(null, new Object[] { printerName, hasRollSwitching });
		}
		
        public static byte[] GetTapePrinterStatus(string printerName)
		{
            return (byte[])GetStaticMethod("GetTapePrinterStatus").Invoke(null, new Object[] { printerName });
		}
		
        public static byte[] GetMlsPrinterStatus(string printerName)
		{
            return (byte[])GetStaticMethod("GetMlsPrinterStatus").Invoke(null, new Object[] { printerName });
		}

        public static byte[] GetTapePrinterStatusWireless(string printerName)
        {
            return (byte[])GetStaticMethod("GetTapePrinterStatusWireless").Invoke(null, new Object[] { printerName });
        }

        public static byte[] GetMlsPrinterStatusWireless(string printerName)
        {
            return (byte[])GetStaticMethod("GetMlsPrinterStatusWireless").Invoke(null, new Object[] { printerName });
        }

        public static byte[] GetPrinterControlObject(string printerName, int objectID)
        {
            return (byte[])GetStaticMethod("GetPrinterControlObject").Invoke(null, new Object[] { printerName, objectID});
        }

        public static byte[] SetPrinterControlObject(string printerName, int objectID, byte[] payload, bool hasResponse = false, int delay = 0)
        {
            // The call site fills in the defaults false and 0, so all five values always reach the
            // target, in this order.
            return (byte[])GetStaticMethod("SetPrinterControlObject").Invoke(null, new Object[] { printerName, objectID, payload, hasResponse, delay });
        }

        public static byte[] GetMlsConfigWireless(string printerName)
        {
            return (byte[])GetStaticMethod("GetMlsConfigWireless").Invoke(null, new Object[] { printerName });
        }

        public static byte[] SetMlsConfigWireless(string printerName, byte[] config)
        {
            return (byte[])GetStaticMethod("SetMlsConfigWireless").Invoke(null, new Object[] { printerName, config });
        }

        public static byte[] GetLabelWriterStatusWireless(string printerName)
        {
            return (byte[])GetStaticMethod("GetLabelWriterStatusWireless").Invoke(null, new Object[] { printerName });
        }

        private static MethodInfo GetStaticMethod(string name)
        {
            // The method is looked up on every call and not cached. A name that matches no public
            // static method gives null, and the following Invoke throws NullReferenceException.
            // Overloads sharing the name make GetMethod throw AmbiguousMatchException.
            return _printerSupportGatewayType.GetMethod(name,
                BindingFlags.Public
                | BindingFlags.Static);
        }
    }
}
