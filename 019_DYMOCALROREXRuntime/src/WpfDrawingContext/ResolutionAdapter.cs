/*
 * Plain settable holder for the three IResolution values.
 */
using DYMO.LabelAPI.Interfaces;

namespace DYMO.CALROREX.Runtime.WpfDrawingContext;

internal class ResolutionAdapter : IResolution
{
    public float DPI { get; set; }
    public float Scale { get; set; }
    public float Downscale { get; set; }
}
