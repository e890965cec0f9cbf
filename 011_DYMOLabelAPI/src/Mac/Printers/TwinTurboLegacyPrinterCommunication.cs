/*
 * Drives a two-roll LabelWriter. It stores the chosen roll and registers itself with its
 * TwinTurboPrintDecorator as that decorator's roll-selection source. SetRollSelection changes the
 * roll after construction.
 */
using DYMO.LabelAPI.Public.Interfaces;
 
namespace DYMO.LabelAPI.Mac.Printers
{
    internal class TwinTurboLegacyPrinterCommunication : LabelWriterLegacyPrinterCommunication, IRollSelection
    {

        public TwinTurboLegacyPrinterCommunication(MacPrinter printer, ERollSelection roll)
            : base(printer, new PrinterCommunicationDecorator(), new TwinTurboPrintDecorator())
        {
            (PrintDecorator as TwinTurboPrintDecorator).RollSelection = this;
            // Set after registering with the decorator. The decorator holds this instance, so it
            // sees the value assigned here and any later SetRollSelection.
            RollSelection = roll;
        }

        #region IRollSelection interface implementation

        public ERollSelection RollSelection { get; private set; }

        public void SetRollSelection(ERollSelection roll)
        {
            RollSelection = roll;
        }

        #endregion
    }
}
