/*
 * Specializes Printers so each new instance starts with category Rhino.
 */
using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    public class RhinoPrinters : Printers
    {
        public RhinoPrinters()
        {
            Category = PrinterCategory.Rhino;
        }
    }
}
