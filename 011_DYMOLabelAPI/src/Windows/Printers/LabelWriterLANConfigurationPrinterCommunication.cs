/*
 * Adds reading and writing of a printer's LAN configuration over its USB connection to the
 * roll-detection communication. Both calls suspend routine status polling while they talk to the
 * printer.
 */
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.LabelAPI.Helpers;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Printing.PrintingSupport;
using DYMO.LabelAPI.Public;
using DYMO.LabelAPI.Public.FriendlyObjects;
using DYMO.CrossPlatform.Common.Windows.Extensions;

namespace DYMO.LabelAPI.Windows.Printers
{
  internal class LabelWriterLANConfigurationPrinterCommunication : LabelWriterRollDetectionPrinterCommunication, ILANConfiguration
  {
    /// <summary>
    /// While this is true, UpdatePrinterStatus does nothing, so status queries from timers or other
    /// callers do not run during a configuration read or write.
    /// </summary>
    private bool SuspendStatusRequests { get; set; }

    public LabelWriterLANConfigurationPrinterCommunication(string printerName)
      : base(printerName)
    {
    }

    internal override void UpdatePrinterStatus()
    {
      if (!SuspendStatusRequests)
      {
        base.UpdatePrinterStatus();
      }
    }

    public LANConfiguration GetLANConfiguration()
    {
      // The flag is cleared in finally, so polling resumes even if the gateway call or the parsing
      // throws.
      try
      {
        SuspendStatusRequests = true;

        CommandResultLANConfiguration cmdResult = new CommandResultLANConfiguration();
        cmdResult.SetRawBytes(LW5xxCommunicationGateway.GetLANConfigOverUSB(this.PrinterName));
        return cmdResult.LANConfiguration;
      }
      finally
      {
        SuspendStatusRequests = false;
      }
    }

    public int SetLANConfiguration(LANConfiguration configuration)
    {
      try
      {
        SuspendStatusRequests = true;
        // The configuration is encoded into a write command, and only its payload bytes are passed
        // to the gateway. The gateway's integer result is returned unchanged.
        var cmd = CommandLANConfiguration.GetWriteCommand(configuration);
        return LW5xxCommunicationGateway.SetLANConfigOverUSB(this.PrinterName, cmd.Payload);
      }
      finally
      {
        SuspendStatusRequests = false;
      }
    }
  }
}
