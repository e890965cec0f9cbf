/*
 * Specializes the label-manager communication for a Bluetooth LE link. The link is marked
 * connected with a good status from construction. Status checks and print locking report success
 * without sending any command. There is no polling, no kept-alive connection, and the model
 * reported is PnPDemo.
 */
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.LabelAPI
{
  internal class LMBLECommunicaton : LabelManagerCommunication
  {
    public LMBLECommunicaton(string connectionString, string driverName, ICommunicationsProtocol commsProtocol) : base(connectionString, driverName, commsProtocol)
    {
      StatusResult = CommandResultStatus.CreateGoodStatus();
      Connected = true;
    }

    protected override bool CheckPrinterStatus()
    {
      // minimal implementation such that nothing happens, instead of dymo error being thrown...
      return true;
    }

    protected override bool GetPrintLock()
    {
      // minimal implementation
      return true;
    }

    protected override EPollingMode PollingMode => EPollingMode.None;

    public override bool KeepConnectionAlive => false;

    public override EPrinterModel PrinterModel => EPrinterModel.PnPDemo;
  }
}
