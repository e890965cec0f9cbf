using DYMO.PrinterCommands;

namespace DYMO.LabelAPI.Printers
{
    /// <summary>
    /// Backwards compatibility class to be used by the DYMO.LabelAPI
    /// to communicate with USB LabelWriter Printers that DO support
    /// more than 1 label roll (rollSelection, etc.)
    /// </summary>
    // ReSharper disable once InconsistentNaming
    internal class TwinTurboLegacyPrinterCommunication : LabelWriterLegacyPrinterCommunication, Public.Interfaces.IRollSelection
    {
        #region constructors
        /// <summary>
        /// The initial roll comes from the caller and is stored without checks.
        /// </summary>
        public TwinTurboLegacyPrinterCommunication(string printerName, IPrinterCommunicationDecorator printCommDecorator, IPrintDecorator printDecorator, ERollSelection rollSelection) :
            base(printerName, printCommDecorator, printDecorator)
        {
            RollSelection = rollSelection;
        }

        #endregion

        #region IRollSelection implementation

        /// <summary>
        /// The currently selected roll; changed through SetRollSelection.
        /// </summary>
        public ERollSelection RollSelection { get; private set; }

        /// <summary>
        /// This only records the choice in this object; no command is sent to the printer here.
        /// </summary>
        public void SetRollSelection(ERollSelection roll)
        {
            RollSelection = roll;
        }
        #endregion
    }
}
