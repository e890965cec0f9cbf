using System;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;
using DYMO.PrinterCommands;

namespace DYMO.LabelAPI.Printers
{
  /// <summary>
  /// To call ping sync in Mac platform on background thread. We wrote our own communication and decorator so that we dont need to call other threads in the common interfaces
  /// </summary>
  internal class LabelWriterPrinterCommunication : LabelWriterLegacyPrinterCommunication
  {
    /// <summary>
    /// Created lazily through the service locator on first use.
    /// </summary>
    private IPingService _pingService;
    private IPingService PingService
    {
      get { return _pingService ?? (_pingService = ServiceLocator.Instance.CreateServiceFromInterface<IPingService>().Value); }
    }

    public LabelWriterPrinterCommunication(string printerName, IPrinterCommunicationDecorator printerCommDecorator, IPrintDecorator printDecorator) :
      base(printerName, printerCommDecorator, printDecorator)
    {
    }

    protected override async Task UpdateConnectionStatus()
    {
      // Only Windows probes reachability itself; other platforms use the base check.
      if (Environment.OSVersion.Platform != PlatformID.Win32NT)
      {
        await base.UpdateConnectionStatus();
      }
      else
      {
        if (!IsNetworkPrinter)
        {
          //If no port is connected, directly say printer is disconnected
          var addr = PrinterCommunicationDecorator.GetPortName(PrinterName);
          // A local printer with no port is reported disconnected without contacting it.
          if (string.IsNullOrWhiteSpace(addr))
          {
            IsConnected = false;
            return;
          }

          await base.UpdateConnectionStatus();
        }
        else
        {
          var isConnected = false;
          // Up to three 100 ms pings with 100 ms pauses between them; the last try passes
          // excludeLocal = true to GetHostName.
          for (var i = 0; i < 3; i++)
          {
            var hostname = PrinterCommunicationDecorator.GetHostName(this, i == 2);
            isConnected = !String.IsNullOrWhiteSpace(hostname);
            if (isConnected)
            {
              isConnected = await PingService.SendPingAsync(hostname, 100);
            }

            if (isConnected)
            {
              IsConnected = true;
              break;
            }

            await Task.Delay(100);
          }
          IsConnected = isConnected;
        }
      }
    }
  }
}
