namespace DYMO.LabelAPI.Windows
{
    #region Using Directives

    using DYMO.LabelAPI.Public.Interfaces;
    using Interfaces;
    using DYMO.LabelAPI.Interfaces;

    #endregion

    /// <summary>
    /// Builds its ticket directly, with no call to the base GetPrintTicket.
    /// </summary>
    internal class TwinTurboPrintDecorator : LabelWriterPrintDecorator
    {
        /// <summary>
        /// Creates a new TwinTurboPrintDecorator to decorate the printing of the
        /// Label with the specified layout manager for the specified Twin Turbo printer.
        /// </summary>
        /// <param name="printerName">The name of the Twin Turbo printer.</param>
        public TwinTurboPrintDecorator(string printerName)
            : base(printerName)
        { }

        /// <summary>
        /// Read for every ticket whose parameters are not RollAuto, so it must be set before
        /// printing.
        /// </summary>
        internal IRollSelection RollSelection { get; set; }

        protected override 
            Printers.BasePrintTicket GetPrintTicket(
                System.Printing.PrintQueue printQueue, 
                ILabel<DYMO.LabelAPI.Interfaces.ILayoutManager> label, 
                PrintParameters prms)
        {
            // Every field comes from prms except Orientation, taken from the label, and
            // RollSelection. RollSelection is RollAuto only when prms asks for it; otherwise it is
            // the RollSelection property's value.
            return new Printers.LabelWriterPrintTicket(printQueue, label)
            {
                // Media type, either normal or durable
                MediaType = (prms.IsDurable) ? EMediaType.DURABLE : EMediaType.LABEL,

                // Print quality
                PrintQuality = prms.PrintQuality,

                // Copies, user must configure single copy through label features
                Copies = prms.Copies,

                // Roll Selection has high and low priority here, in that it is required for Twin Turbo
                // and if we don't explicitly set this property with "RollAuto" the printer will not 
                // automatically detect the correct roll based on the label size. However the UserPrinterSettings
                // are generally the source for roll selection and can be explicitly set by the user through their
                // applications
                RollSelection = (prms.RollSelection == ERollSelection.Auto) ? ERollSelection.Auto : this.RollSelection.RollSelection,

                // Print Density
                PrintDensity = prms.PrintDensity,

                // Orientation
                Orientation = label.Orientation,

                // Collate
                Collate = prms.Collate
            };

        }
    }
}
