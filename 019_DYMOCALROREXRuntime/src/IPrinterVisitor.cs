/*
 * Declares a visitor with one method for each of three printer classes, so an operation can handle
 * DZPrinter, LabelWriterPrinter and TapePrinter separately.
 */
using System.Windows;
using System.Drawing.Printing;
using System.Printing;
using System.Net.NetworkInformation;
using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    public interface IPrinterVisitor
    {
        void VisitDZPrinter(DZPrinter printer);
        void VisitLabelWriterPrinter(LabelWriterPrinter printer);
        void VisitTapePrinter(TapePrinter printer);
    }
}
