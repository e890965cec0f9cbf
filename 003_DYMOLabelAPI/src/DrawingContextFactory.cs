using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;
using DYMO.CrossPlatform.Services.Interfaces;
using SkiaSharp;
using System;

namespace DYMO.LabelAPI
{
    internal class DefaultDrawingContextService : IDrawingContextService, IDYMOService
    {
        public IDrawingContext CreateDrawingContext(SKCanvas canvas, IResolution resolution, bool antiAlias = true, bool screenDC = false)
        {
            return new SkiaDrawingContext(canvas, resolution, antiAlias, screenDC);
        }
    }
    /// <summary>
    /// Class containing convenience methods for an easier way to get a DrawingContext
    /// </summary>
    public static class DrawingContextFactory
    {
        /// <summary>
        /// Resolved once per process in the static constructor, and shared by every call after
        /// that.
        /// </summary>
        static readonly System.Lazy<IDrawingContextService> _drawingContextService;

        static DrawingContextFactory()
        {
            try
            {
                // If the locator throws while resolving the service, the built-in Skia-based
                // context is used instead. Any exception type triggers this fallback.
                _drawingContextService = ServiceLocator.Instance.CreateServiceFromInterface<IDrawingContextService>();
            }
            catch (Exception)
            {
                // A thread-safe Lazy creates only one default service, even when it is first used
                // from several threads at once.
                _drawingContextService = new Lazy<IDrawingContextService>(() => new DefaultDrawingContextService(), true);
            }
        }

        /// <summary>
        /// Creates a drawing context using the specified skia canvas
        /// </summary>
        /// <param name="canvas">Skia canvas to create the drawing context from</param>
        /// <param name="resolution">Resolution object</param>
        ///  <param name="antiAlias">True if anti alias enabled</param>
        /// <returns>DrawingContext object</returns>
        public static IDrawingContext CreateDrawingContext(SKCanvas canvas, IResolution resolution, bool antiAlias = true, bool screenDC = false)
        {
            return _drawingContextService.Value.CreateDrawingContext(canvas, resolution, antiAlias, screenDC);
        }
    }
}
