/*
 * Immutable per-page resolutions and copy count, where NumCopies defaults to 1; StartPage copies
 * the resolutions into the driver.
 */
namespace DYMO.LabelAPI.PortablePrinterDriver
{
  public struct PageProperty
  {
    public int HorizontalResolution { get; }
    public int VerticalResolution { get; }
    public int NumCopies { get; }

    public PageProperty(int horizontalResolution, int verticalResolution, int numCopies = 1)
    {
      HorizontalResolution = horizontalResolution;
      VerticalResolution = verticalResolution;
      NumCopies = numCopies;
    }
  }
}
