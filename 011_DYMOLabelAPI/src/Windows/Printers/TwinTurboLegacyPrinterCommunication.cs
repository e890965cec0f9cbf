/*
 * Adds a selectable roll to a LabelWriter communication whose print decorator is a
 * TwinTurboPrintDecorator.
 */
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.LabelAPI.Windows.Helpers;

namespace DYMO.LabelAPI.Windows.Printers
{
  internal class TwinTurboLegacyPrinterCommunication : LabelWriterLegacyPrinterCommunication, IRollSelection
  {
    public TwinTurboLegacyPrinterCommunication(string printerName, ERollSelection rollSelection)
      : base(printerName, new PrinterCommunicationDecorator(), new TwinTurboPrintDecorator())
    {
      (PrintDecorator as TwinTurboPrintDecorator).RollSelection = this;
      RollSelection = rollSelection;
    }

    public ERollSelection RollSelection { get; private set; }

    public void SetRollSelection(ERollSelection roll)
    {
      RollSelection = roll;
    }
  }
}
