namespace DYMO.LabelAPI.Windows
{
    #region Using Directives

    using DYMO.LabelAPI.Public.Interfaces;
    using Interfaces;
    using DYMO.LabelAPI.Interfaces;

    #endregion

    /// <summary>
    /// Adds a roll choice for two-roll printers on top of roll detection.
    /// </summary>
    internal class TwinProPrintDecorator : RollDetectionPrintDecorator
    {
        /// <summary>
        /// Creates a new TwinProPrintDecorator to decorate the printing of the
        /// Label with the specified layout manager for the specified Twin Pro printer.
        /// </summary>
        /// <param name="printerName">The name of the Twin Pro printer.</param>
        public TwinProPrintDecorator(string printerName)
            : base(printerName)
        { }

        /// <summary>
        /// Source of the roll whenever the print parameters do not ask for RollAuto. It is
        /// dereferenced when building the ticket, so it must be set before printing.
        /// </summary>
        internal IRollSelection RollSelection { get; set; }


        protected override 
            Printers.BasePrintTicket GetPrintTicket(
                System.Printing.PrintQueue printQueue, 
                ILabel<DYMO.LabelAPI.Interfaces.ILayoutManager> label, 
                PrintParameters prms)
        {
            // Builds the ticket through roll detection, then overrides only RollSelection.
            // RollAuto in prms wins; any other value is replaced by the RollSelection property.
            var ticket = (base.GetPrintTicket(
                                    printQueue,
                                    label,
                                    prms) as Printers.LabelWriterPrintTicket);

            // Roll Selection in provided print parameters as a last chance
            // to control roll selection if UserPrinterSettings does not provide
            // for this print job
            ticket.RollSelection = (prms.RollSelection == ERollSelection.Auto) ? ERollSelection.Auto : this.RollSelection.RollSelection;
            return ticket;
        }
    }
}
