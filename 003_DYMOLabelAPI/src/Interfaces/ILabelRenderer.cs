/*
 * Contract for drawing either a whole label or a single label object with the settings carried in
 * an IRenderInfo. It also reports the label size and layout bounds in pixels and converts object
 * layouts into pixels, based on its settable Label and Resolution.
 */
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.LabelAPI.Interfaces
{
    public interface ILabelRenderer
    {
        #region Calls

        void Render( ILabel<ILayoutManager> label, IRenderInfo renderInfo );

        void Render( ILabelObject labelObject, IRenderInfo renderInfo );

        #endregion

        #region Properties

        DYMOSize LabelSizeInPixels { get; }

        ObjectLayout ConvertLayoutToPixels( ObjectLayout layout );

        DYMORect LayoutBoundsInPixels { get; }

        ILabel<ILayoutManager> Label { get; set; }

        IResolution Resolution { get; set; }

        #endregion
    }
}
