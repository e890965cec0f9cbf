using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using DYMO.LabelAPI.Enums;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Mac.Printers;

namespace DYMO.LabelAPI.Mac.Printers
{
    /// <summary>
    /// How the print system reaches a driver printer.
    /// </summary>
    public enum MacConnectionType
    {
        Usb,
        Bonjour,
        Socket
    }

    public enum MacEventType
    {
        MacPrinterChanged
    }

    /// <summary>
    /// A driver printer as the print-support library reports it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct MacPrinter
    {
        public string printerName;
        public string modelName;
        public string deviceName;
        public string uri;
        public MacConnectionType connectionType;
    }

    /// <summary>
    /// Called by the print-support library when a driver printer changes.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void MacPrinterStatusChangedCallback(MacEventType eventType, MacPrinter printer);

    /// <summary>
    /// Pixels of one page handed to the print-support library.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MacImage
    {
        public IntPtr bytes;
        public nuint width;
        public nuint height;
    }

    /// <summary>
    /// Job settings for the print-support library; sizes and offsets in pixels at 72 dpi.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct MacPrintParameters
    {
        public int copies;
        public int chunkSize;
        public string paperName;
        public float customPaperWidth;
        public float customPaperHeight;
        public float customOffsetX;
        public float customOffsetY;
        public ELabelOrientation paperOrientation;
        public EMediaType mediaType;
        public ERollSelection rollSelection;
        public PortablePrinterDriver.EPrintDensity printDensity;
        public EPrintQuality printQuality;
        public EPrintSpeed printSpeed;
        public int tapeCutMode;
    }

    /// <summary>
    /// Plug and play status of a LabelManager.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MacStatusPnP
    {
        public int printStatus;
        public int batteryStatus;
        public int batteryChargedPercentage;
        public int batteryChargeDetail;
        public int batteryChargeError;
        public int tapeWidth;
    }
}

namespace DYMO.LabelAPI.Mac.Interfaces
{
    /// <summary>
    /// A communication bound to one driver printer.
    /// </summary>
    public interface IMacPrinter
    {
        MacPrinter Printer { get; }
    }

    /// <summary>
    /// Discovery that also lists the driver printers for the SDK.
    /// </summary>
    public interface ISdkDeviceDiscoveryAgent
    {
        List<SdkPrinter> SdkPrinters { get; }
    }

    /// <summary>
    /// Prints one label as it is, without splitting copies.
    /// </summary>
    internal interface IWebPrintDecorator
    {
        Task PrintWithBitmap(BaseLegacyPrinterCommunication communication, ILabel<ILayoutManager> label, PrintParameters printParam);
    }
}

namespace DYMO.LabelAPI.Enums
{
    /// <summary>
    /// Media kinds of the print-support library.
    /// </summary>
    public enum EMediaType
    {
        Permanent,
        Durable,
        Labels,
        Tape
    }

    /// <summary>
    /// Print speeds of the print-support library.
    /// </summary>
    public enum EPrintSpeed
    {
        Standard,
        Normal,
        High
    }
}
