/*
 * Wraps one USB printer as a byte-stream device over IOKit interfaces. The constructor opens the
 * device, opens its first interface, and scans that interface's endpoints to pick one pipe for
 * each direction. Writes are split into chunks sent in turn to the out pipe, and reads fill a
 * caller buffer from the in pipe. Both use three-second timeouts unless the caller passes one.
 */
using System;
using System.Linq;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Services;
using DYMO.LabelAPI.Mac.Printers.IOKit;
using DYMO.LabelAPI.Mac.Printers.IOKit.InterfaceStructs;
using DYMO.LabelAPI.Mac.Printers.IOKit.InterfaceWrappers;
using DYMO.LabelAPI.Printers.Usb;
using DYMO.PrinterCommands;

namespace DYMO.LabelAPI.Mac.Printers.Usb
{
   public class UsbPrintDevice : IUsbPrintDevice, IDisposable
   {
      private const int BufferChunkSize = 4096;

      public PID ProductId { get; }
      public VID VendorId { get; }
      private IoUsbDeviceInterface _usbDeviceInterface;
      private IoUsbInterfaceInterface _usbInterfaceInterface;

      private readonly TimeSpan _defaultWriteTimeout = TimeSpan.FromSeconds(3);
      private readonly TimeSpan _defaultReadTimeout = TimeSpan.FromSeconds(3);
      /// <summary>
      /// 0xFF stays when no endpoint of that direction is found, including when the constructor
      /// returns early for lack of an interface.
      /// </summary>
      private readonly byte _pipeIn = 0xFF;
      private readonly byte _pipeOut = 0xFF;

      public UsbPrintDevice(IoUsbDevice device, PID productId, VID vendorId)
      {
         ProductId = productId;
         VendorId = vendorId;

         // The plug-in interface is only needed to query the device interface and is disposed
         // right after.
         using (var cfPluginInterface = device.IoCfPluginInterface)
         {
            _usbDeviceInterface = cfPluginInterface.QueryInterface<IoUsbDeviceInterface>();
         }
         _usbDeviceInterface.UsbDeviceOpen();
         // Only the device's first interface is used.
         using var deviceInterface = _usbDeviceInterface.FirstOrDefault();

         if (deviceInterface == null)
         {
            return;
         }

         using (var interfacePluginInterface = deviceInterface.IoCfPluginInterface)
         {
            _usbInterfaceInterface = interfacePluginInterface.QueryInterface<IoUsbInterfaceInterface>();
         }
         _usbInterfaceInterface.USBInterfaceOpen();
         var numEndpoints = _usbInterfaceInterface.GetNumEndpoints();

         // Endpoints are (from the spec)
         // 0 - Configuration
         // 1..n - Transfer endpoints

         // Get the endpoints on the interface
         for (byte i = 1; i <= numEndpoints; i++) // Endpoint 0 is not used
         {
            var (direction, _, _, _, _)= _usbInterfaceInterface.GetPipeProperties(i);

            switch (direction)
            {
               case IOUSBEndpointDirection.kUSBOut:
                  _pipeOut = i;
                  break;
               case IOUSBEndpointDirection.kUSBIn:
                  _pipeIn = i;
                  break;
            }
         }
      }

      public void WriteData(byte[] buffer, int? chunkSize = null, TimeSpan? timeout = null, IProgress<double> progress = null)
      {
         // A 10000-byte buffer with the default chunk size of 4096 is written as chunks of 4096,
         // 4096 and 1808 bytes, with progress reported as 0, 40.96 and 81.92.
         var writtenBytes = WriteData(buffer, 0, buffer.Length, timeout ?? _defaultWriteTimeout, chunkSize ?? BufferChunkSize, progress);
         if (writtenBytes != buffer.Length)
         {
            throw new DYMOPrinterException($"could not write {buffer.Length} bytes; only {writtenBytes} bytes were written");
         }
      }

      private int WriteData(byte[] buffer, int offset, int length, TimeSpan timeout, int chunkSize = BufferChunkSize, IProgress<double> progress = null)
      {
         // basic check for the requested offset and length
         if (offset >= buffer.Length || length + offset > buffer.Length)
         {
            // An out-of-range offset or length returns 0, which the public overload reports as a
            // short write unless the buffer is empty.
            return 0;
         }
         // Quick escape in case there is nothing to write
         if (buffer.Length == 0 || length == 0)
         {
            return 0;
         }

         var numWritten = 0;

         while (numWritten < length)
         {
            // (optional) progress
            progress?.Report((double)numWritten / length * 100);

            // Number of bytes to write in this chunk, without running past the requested length
            var count = Math.Min(length - numWritten, chunkSize);

            // WriteBytesChunk either returns the full chunk length or throws, so each pass
            // advances the count.
            numWritten += WriteBytesChunk(buffer, offset + numWritten, count, timeout);
         }
         return numWritten;
      }

      private int WriteBytesChunk(byte[] buffer, int offset, int length, TimeSpan timeout)
      {
         try
         {
            // The timeout in milliseconds is passed as both timeout arguments.
            _usbInterfaceInterface.WritePipeTO(_pipeOut, buffer.AsSpan(offset, length), (uint)timeout.TotalMilliseconds, (uint)timeout.TotalMilliseconds);
            return length;
         }
         catch (Foundation.NSErrorException e)
         {
            DYMOLog.Error(e);
            // For this error code the out pipe's stall is cleared on both ends before the
            // exception is rethrown as a DYMOPrinterException.
            if ((uint)e.Code == 0xE0004051)
            {
               _usbInterfaceInterface.ClearPipeStallBothEnds(_pipeOut);
            }
            throw new DYMOPrinterException(e.Message);
         }
      }

      public int ReadData(byte[] buffer, TimeSpan? timeout = null)
      {
         return ReadData(buffer, timeout ?? _defaultReadTimeout);
      }

      /// <summary>
      /// On an NSErrorException this logs, clears a stall for the same code as the write path, and
      /// returns 0, so a failed read looks like an empty one.
      /// </summary>
      private int ReadData(byte[] buffer, TimeSpan timeout)
      {
         try
         {
            var result = _usbInterfaceInterface.ReadPipeTO(_pipeIn, buffer, (uint)timeout.TotalMilliseconds, (uint)timeout.TotalMilliseconds);
            return (int)result;
         }
         catch (Foundation.NSErrorException e)
         {
            DYMOLog.Error(e);
            if ((uint)e.Code == 0xE0004051)
            {
               _usbInterfaceInterface.ClearPipeStallBothEnds(_pipeIn);
            }
         }

         return 0;
      }

      public void Dispose()
      {
         // Fields are nulled after disposal, so a second Dispose only calls GC.SuppressFinalize.
         _usbInterfaceInterface?.USBInterfaceClose();
         _usbInterfaceInterface?.Dispose();
         _usbInterfaceInterface = null;
         _usbDeviceInterface?.UsbDeviceClose();
         _usbDeviceInterface?.Dispose();
         _usbDeviceInterface = null;

         GC.SuppressFinalize(this);
      }
   }
}
