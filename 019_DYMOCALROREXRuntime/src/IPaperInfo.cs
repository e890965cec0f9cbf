/*
 * Declares read-only contracts for paper data: a named paper, a sheet consumable laid out as a
 * grid of rows and columns with page, offset, cell and overlap sizes, and tape information whose
 * margins and lengths depend on values the caller passes in.
 */
using System.Windows;
using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    public interface IPaperInfo
    {
        string Name { get; }
    }

    public interface ISheetConsumable : IConsumable
    {
        /// <summary>
        /// Declares its own Name, since this interface extends IConsumable and not IPaperInfo.
        /// </summary>
        string Name { get; }
        int Rows { get; }
        int Columns { get; }
        double PageWidth { get; }
        double PageHeight { get; }
        double OffX { get; }
        double OffY { get; }
        double CellWidth { get; }
        double CellHeight { get; }
        double Overlap { get; }
    }
}
namespace DYMO.CALROREX.Runtime.PrinterSupport.Interfaces
{
    public interface ITapeInfo
    {
        string PaperName { get; }
        string Name { get; }
        double PrintableWidth { get; }
        TapeWidth TapeWidth { get; }
        double Width { get; }
        double LeftMargin { get; }
        double TopMargin { get; }
        double RightMargin { get; }
        double BottomMargin { get; }
        double AlignedLeader { get; }
        /// <summary>
        /// Both length methods take the alignment and the full label length as inputs.
        /// </summary>
        double GetDevModePaperLength(TapeAlignment alignment, double fullLabelLength);
        double GetPrintableLength(TapeAlignment alignment, double fullLabelLength);
        /// <summary>
        /// Returns a WPF Thickness, giving left, top, right and bottom margins for the given
        /// orientation and alignment.
        /// </summary>
        Thickness GetPrintableMargins(PaperOrientation orientation, TapeAlignment alignment);
    }
}
