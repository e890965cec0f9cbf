// Stand-in for DYMO.CALROREX.Neptune (LabelManager 500TS over USB): no such device is attached on this machine.
using System;
using System.IO;
using DYMO.CALROREX.Runtime;
using DYMO.Common;

namespace DYMO.CALROREX.Neptune
{
    /// <summary>Status read from the device.</summary>
    public class PrinterStatus
    {
        public PnpStatus.Enums.PrintError PrintStatus { get; set; }
        public PnpStatus.Enums.BatteryStatus BatteryStatus { get; set; }
        public PnpStatus.Enums.BatteryError BatteryChargeError { get; set; }
        public TapeWidth? TapeWidth { get; set; }
        public byte BatteryChargedPercentage { get; set; }
    }

    /// <summary>Thrown while the device is busy printing or downloading.</summary>
    public class PrinterBuzyException : Exception
    {
        public PrinterBuzyException(string message) : base(message) { }
    }

    /// <summary>The device opened by printer name.</summary>
    public class NeptuneDevice : IDisposable
    {
        private readonly string _printerName;

        public NeptuneDevice(string printerName)
        {
            _printerName = printerName;
        }

        public PrinterStatus GetStatus()
        {
            throw new IOException(string.Format("'{0}': no LabelManager 500TS device is attached", _printerName));
        }

        public void Dispose()
        {
        }
    }
}
