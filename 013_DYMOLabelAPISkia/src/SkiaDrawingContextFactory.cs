/*
 * Gives static callers a drawing context for a SkiaSharp canvas by passing the call to an
 * ISkiaDrawingContextService obtained from the service locator.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;
using System;
using SkiaSharp;

namespace DYMO.LabelAPI.Skia
{
    public static class SkiaDrawingContextFactory
    {
        private static readonly System.Lazy<ISkiaDrawingContextService> _drawingContextService;

        static SkiaDrawingContextFactory()
        {
            _drawingContextService = ServiceLocator.Instance.CreateServiceFromInterface<ISkiaDrawingContextService>();
        }

        public static IDrawingContext CreateDrawingContext(SKCanvas canvas, IResolution resolution, bool antiAlias = true, bool screenDC = false)
        {
            // The Lazy is first read here, on the first call.
            return _drawingContextService.Value.CreateDrawingContext(canvas, resolution, antiAlias, screenDC);
        }
    }
}
