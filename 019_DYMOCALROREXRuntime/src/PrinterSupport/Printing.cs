namespace DYMO.CALROREX.Runtime.PrinterSupport
{
    internal static class Printing
    {
        /// <summary>
        /// Screen resolution of the label model: driver paper sizes (twips) are converted to
        /// pixels at this resolution.
        /// </summary>
        public const double ScreenDpi = Consts.DipsPerInch;
    }
}
