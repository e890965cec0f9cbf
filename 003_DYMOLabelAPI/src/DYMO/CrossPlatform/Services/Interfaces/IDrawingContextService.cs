namespace DYMO.CrossPlatform.Services.Interfaces
{
    using DYMO.CrossPlatform.Common.Interfaces;
    using DYMO.LabelAPI.Interfaces;
    using SkiaSharp;

    /// <summary>
    /// Service that creates drawing contexts.
    /// </summary>
    public interface IDrawingContextService : IDYMOService
    {
        /// <summary>
        /// Creates the drawing context from the platform canvas.
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        /// <param name="resolution">The resolution.</param>
        /// <param name="antiAlias">Boolean for anti aliasing, default true.</param>
        /// <param name="screenDC">if set to <c>true</c> [screen dc].</param>
        /// <returns>The drawing context from the platform canvas.</returns>
        IDrawingContext CreateDrawingContext(SKCanvas canvas, IResolution resolution, bool antiAlias = true, bool screenDC = false);
    }
}
