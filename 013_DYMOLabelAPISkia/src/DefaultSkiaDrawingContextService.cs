/*
 * Creates a Skia-backed drawing context for a canvas, passing resolution, anti-alias and screen
 * flags straight through. The export attribute marks it as the ISkiaDrawingContextService
 * implementation.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI.Skia
{
    [DYMOServiceExport(typeof(ISkiaDrawingContextService))]
    public class DefaultSkiaDrawingContextService : ISkiaDrawingContextService
    {
        public IDrawingContext CreateDrawingContext(SkiaSharp.SKCanvas canvas, IResolution resolution, bool antiAlias = true, bool screenDC = false)
        {
            return new SkiaDrawingContext(canvas, resolution, antiAlias, screenDC);
        }
    }
}
