/*
 * Resolution given as dots per inch, together with scale and downscale factors.
 */
using DYMO.CrossPlatform.Common.Enums;

namespace DYMO.LabelAPI.Interfaces
{
    public interface IResolution
    {
        float DPI { get; }
        float Scale { get; }
        float Downscale { get; }
    }
}
