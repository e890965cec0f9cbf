using System;
using System.Runtime.InteropServices;


namespace DYMO.CALROREX.SDK
{
    //
    // Represents a printer attached to the system
    //
    // string Name [read-only] : The Name of the printer
    // string DriverName [read-only] : a string that describes the type of printer (Dymo LabelWriter IV)
    // CALROREXPrinterType Type [read-only] : The printer Type
    //      CALROREXPrinterType.CALROREXLabelWriterTwinTurbo = 0,
    //      CALROREXPrinterType.CALROREXTapePrinter = 1,
    //      CALROREXPrinterType.CALROREXLabelWriter = 2,


    [Guid("E7D6B5DC-B452-404b-A39A-4EFCD3CC2134")]
    enum CALROREXPrinterType
    {
        /// <summary>
        /// The numeric values are part of the public contract; TwinTurbo being 0 decides whether
        /// the tray options apply.
        /// </summary>
        CALROREXLabelWriterTwinTurbo = 0,
	    CALROREXTapePrinter    = 1,
	    CALROREXLabelWriter = 2,
    }

    [Guid("DD5C77FA-90B1-4aa4-95DA-F39D720946C3")]
    enum CALROREXPrinterTray
    {
        /// <summary>
        /// These values are passed as the tray for PrintOnTray.
        /// </summary>
        TwinTurboLeftTray = 0,
        TwinTurboRightTray = 1,
        TwinTurboContinuous = 2,
    }

    /// <summary>
    /// The interface for the printer
    /// </summary>
    interface IDLSPrinter
    {
        string Name { get; }
        string DriverName { get; }
        CALROREXPrinterType Type { get; }
        /// <summary>
        /// Check before printing so a job is not sent to a printer that is offline.
        /// </summary>
        bool IsOnline { get; }
        bool IsLocal { get; }

    }
}
