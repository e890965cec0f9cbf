namespace DYMO.Interop.Winspool
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// A Standard TCP/IP port printing RAW to host:port (PORT_DATA_1 of the port monitor's "AddPort").
    /// </summary>
    public class RawPortDataProvider
    {
        internal WinSpool.PortData1 Data;

        public RawPortDataProvider(string portNamePrefix, string host, int port)
        {
            Data = new WinSpool.PortData1
            {
                PortName = string.Format("{0}_{1}:{2}", portNamePrefix, host, port),
                Version = 1,
                Protocol = 1, // PROTOCOL_RAWTCP_TYPE
                Size = (uint)Marshal.SizeOf(typeof(WinSpool.PortData1)),
                HostAddress = host,
                PortNumber = (uint)port
            };
        }

        public string PortName
        {
            get { return Data.PortName; }
        }
    }

    /// <summary>
    /// A local printer (PRINTER_INFO_2) on a port, with a driver, printing RAW through WinPrint.
    /// </summary>
    public class RawPrinterDataProvider
    {
        internal WinSpool.PrinterInfo2 Data;

        public RawPrinterDataProvider(string driverName, string printerName, string portName, string comment)
        {
            Data = new WinSpool.PrinterInfo2 { PrinterName = printerName, PortName = portName, DriverName = driverName, Comment = comment, PrintProcessor = "WinPrint", Datatype = "RAW" };
        }
    }

    /// <summary>
    /// Driver, port and printer installation through the print spooler (winspool.drv).
    /// </summary>
    public static class WinSpool
    {
        /// <summary>
        /// Puts the driver package of the .inf into the driver store and installs the model's driver from it.
        /// </summary>
        public static void InstallDriver(string model, string infPath)
        {
            var destInf = new StringBuilder(260);
            int size = destInf.Capacity;
            CheckHResult(UploadPrinterDriverPackage(null, infPath, null, 0x1 /* UPDP_SILENT_UPLOAD */, IntPtr.Zero, destInf, ref size));
            CheckHResult(InstallPrinterDriverFromPackage(null, destInf.ToString(), model, null, 0));
        }

        public static void AddPrinterPort(RawPortDataProvider port)
        {
            var defaults = new PrinterDefaults { DesiredAccess = 0x1 /* SERVER_ACCESS_ADMINISTER */ };
            IntPtr monitor;
            if (!OpenPrinter(",XcvMonitor Standard TCP/IP Port", out monitor, ref defaults))
                throw new Win32Exception();
            try
            {
                uint needed, status;
                if (!XcvData(monitor, "AddPort", ref port.Data, port.Data.Size, IntPtr.Zero, 0, out needed, out status))
                    throw new Win32Exception();
                if (status != 0)
                    throw new Win32Exception((int)status);
            }
            finally
            {
                ClosePrinter(monitor);
            }
        }

        public static void AddPrinterW(RawPrinterDataProvider printer)
        {
            IntPtr handle = AddPrinter(null, 2, ref printer.Data);
            if (handle == IntPtr.Zero)
                throw new Win32Exception();
            ClosePrinter(handle);
        }

        private static void CheckHResult(int hResult)
        {
            if (hResult < 0)
                Marshal.ThrowExceptionForHR(hResult);
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct PortData1
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string PortName;
            public uint Version;
            public uint Protocol;
            public uint Size;
            public uint Reserved;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 49)] public string HostAddress;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)] public string SNMPCommunity;
            public uint DoubleSpool;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)] public string Queue;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)] public string IPAddress;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 540)] public byte[] Reserved2;
            public uint PortNumber;
            public uint SNMPEnabled;
            public uint SNMPDevIndex;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct PrinterInfo2
        {
            public string ServerName, PrinterName, ShareName, PortName, DriverName, Comment, Location;
            public IntPtr DevMode;
            public string SepFile, PrintProcessor, Datatype, Parameters;
            public IntPtr SecurityDescriptor;
            public uint Attributes, Priority, DefaultPriority, StartTime, UntilTime, Status, Jobs, AveragePPM;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct PrinterDefaults
        {
            public string Datatype;
            public IntPtr DevMode;
            public uint DesiredAccess;
        }

        [DllImport("winspool.drv", CharSet = CharSet.Unicode)]
        private static extern int UploadPrinterDriverPackage(string server, string infPath, string environment, uint flags,
            IntPtr hwnd, StringBuilder destInfPath, ref int destInfPathSize);

        [DllImport("winspool.drv", CharSet = CharSet.Unicode)]
        private static extern int InstallPrinterDriverFromPackage(string server, string infPath, string driverName, string environment, uint flags);

        [DllImport("winspool.drv", EntryPoint = "OpenPrinterW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool OpenPrinter(string printerName, out IntPtr printer, ref PrinterDefaults defaults);

        [DllImport("winspool.drv", EntryPoint = "XcvDataW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool XcvData(IntPtr xcv, string dataName, ref PortData1 input, uint inputSize,
            IntPtr output, uint outputSize, out uint outputNeeded, out uint status);

        [DllImport("winspool.drv", EntryPoint = "AddPrinterW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr AddPrinter(string server, uint level, ref PrinterInfo2 printer);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool ClosePrinter(IntPtr printer);
    }
}
