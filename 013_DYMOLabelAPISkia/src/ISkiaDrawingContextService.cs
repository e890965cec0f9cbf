/*
 * Declares a service that wraps a SkiaSharp canvas as a drawing context at a given resolution,
 * antialiased by default.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.LabelAPI.Interfaces;
using SkiaSharp;

namespace DYMO.LabelAPI.Skia
{
    public interface ISkiaDrawingContextService : IDYMOService
    {
        IDrawingContext CreateDrawingContext(SKCanvas canvas, IResolution resolution, bool antiAlias = true, bool screenDC = false);
    }
}
