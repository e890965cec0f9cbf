using System;
using System.Threading;
using DYMO.PrinterCommands;

namespace DYMO.LabelAPI.Printers.Usb;

/// <summary>
/// The lock counts as taken only when the printer reports Ready. Only then does disposal send
/// end-of-print-job.
/// </summary>
public class PrinterDeviceLock<T> : IPrinterDeviceLock where T : PrinterStatus, new()
{
    private readonly bool _lockTaken;
    private readonly IUsbPrintDevice _device;

    public PrinterDeviceLock(IUsbPrintDevice device, bool lockNeeded)
    {
        _device = device;
        if (lockNeeded)
        {
            _lockTaken = TryLock(false);
        }
    }

    private bool TryLock(bool lightweightLock)
    {
        // Extra status check is here is to make sure we lock the device eventually in a case when we cannot communicate
        // with the device (this device is probably busy at this point)
        var status = GetStatus();
        if (status == EPrintStatus.Other)
        {
            // Job may be in progress, reset status may take up to 3 seconds
            Thread.Sleep(TimeSpan.FromSeconds(3));
            status = GetStatus();
        }
        else if (status != EPrintStatus.Ready)
        {
            // Reset status may take up to 1 seconds
            Thread.Sleep(TimeSpan.FromSeconds(1));
            status = GetStatus();
        }
        if (lightweightLock)
        {
            // The lightweight mode also accepts media-feed-error, end-print and in-progress
            // statuses.
            return status is EPrintStatus.Ready or EPrintStatus.MediaFeedError or EPrintStatus.EndPrintStatus or
                EPrintStatus.InProgressStatus;
        }
        return status == EPrintStatus.Ready;
    }

    private void Unlock()
    {
        var endOfPrintJob = new EndOfPrintJobCommand();
        _device.WriteData(endOfPrintJob.GetRequestBytes());
    }

    /// <summary>
    /// Each query is a synchronous write and a fixed-length read, so with the sleeps above,
    /// construction can block for several seconds.
    /// </summary>
    private EPrintStatus GetStatus()
    {
        var firmwareVersion = PrinterStatusCommand<T>.GetLockCommand();
        _device.WriteData(firmwareVersion.GetRequestBytes());
        var bufferRead = new byte[firmwareVersion.GetResponseLength()];
        _device.ReadData(bufferRead);
        var result = firmwareVersion.GetResult(bufferRead);
        var status = (PrinterStatus)result.Result;
        return status.PrintStatus;
    }

    public void Dispose()
    {
        // Unlock errors are swallowed so Dispose never throws.
        try
        {
            if (_lockTaken)
            {
                Unlock();
            }
        }
        catch
        {
            // ignored
        }
    }
}
