namespace DYMO.CALROREX.Runtime
{
    internal static class Consts
    {
        /// <summary>
        /// Device-independent pixels per inch: the unit of the label model's lengths.
        /// </summary>
        public const double DipsPerInch = 96.0;
    }
}
