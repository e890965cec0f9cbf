/*
 * Supplies the communication-decorator hooks for networked LabelWriters by forwarding to the
 * LabelWriterNetworkCommunication it is handed. Status, connection and host queries act only when
 * the communication is that type; otherwise they do nothing or return false or empty values.
 * GetPortName and GetCommandProcessor throw NotImplementedException.
 */
using System;
using System.Threading.Tasks;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.PrinterCommands;

namespace DYMO.LabelAPI.Printers
{
  internal class LabelWriterNetworkCommunicationDecorator : IPrinterCommunicationDecorator
  {
    internal LabelWriterNetworkCommunicationDecorator()
    {
    }

    public async Task Activate(BaseLegacyPrinterCommunication communication, bool setQueueFromNewLPS)
    {
      // Communications that implement IRollStatus get no immediate status read here; only the
      // status timer is started for them.
      if (!(communication is IRollStatus))
      {
        await communication.UpdatePrinterStatus();
      }
      communication.StartStatusTimer();
    }

    public void Deactivate(BaseLegacyPrinterCommunication communication)
    {
      communication.StopStatusTimer();
    }

    public Task StatusTimerElapsed(BaseLegacyPrinterCommunication communication)
    {
      var communicationipAddress = communication as LabelWriterNetworkCommunication;

      // Other communication types get a completed task and no status refresh.
      if (communicationipAddress != null)
      {
        return communicationipAddress.UpdatePrinterStatus();
      }

      return Task.CompletedTask;
    }

    public bool IsNetworkPrinter(BaseLegacyPrinterCommunication communication)
    {
      return true;
    }

    public string GetLegacyStatus(BaseLegacyPrinterCommunication communication)
    {
      return string.Empty;
    }

    public bool IsSharedPrinter(BaseLegacyPrinterCommunication communication)
    {
      return false;
    }

    public bool IsConnected(BaseLegacyPrinterCommunication communication)
    {
      var isConnected = false;
      var ipAddress = communication as LabelWriterNetworkCommunication;
      if (ipAddress != null)
      {
        isConnected = ipAddress.IsConnected;
      }
      return isConnected;
    }

    public string GetHostName(BaseLegacyPrinterCommunication communication, bool excludeLocal)
    {
      var hostName = string.Empty;
      var ipAddress = communication as LabelWriterNetworkCommunication;
      if (ipAddress != null)
      {
        hostName = ipAddress.HostName;
      }
      return hostName;
    }

    public string GetPortName(string printerName)
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// The roll-detection constructor catches this exception and builds its firmware manager with a
    /// null command processor.
    /// </summary>
    public CommandProcessor GetCommandProcessor(BaseLegacyPrinterCommunication communication)
    {
      throw new NotImplementedException();
    }
  }
}
