/*
 * Describes one driver paper entry: identifier, name, overall width and height, printable-area
 * origin and printable size.
 */
namespace DYMO.Common.PrinterSupport.Interfaces
{
    public interface IDriverPaperInfo
    {
        int ID { get; set; }
        string Name { get; set; }
        double Width { get; set; }
        double Height { get; set; }
        double OriginX { get; set; }
        double OriginY { get; set; }
        double PrintableWidth { get; set; }
        double PrintableHeight { get; set; }
    }
}
