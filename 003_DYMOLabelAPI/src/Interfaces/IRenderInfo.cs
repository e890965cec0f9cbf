/*
 * Settings for one render call: the drawing context and offset, plus flags for draw commands,
 * bitmap output, and drawing label objects.
 */
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.LabelAPI.Interfaces
{
    public interface IRenderInfo
    {
        DYMOPoint RenderOffset { get; }

        IDrawingContext DrawingContext { get; }

        bool UseDrawCommands { get; }

        bool DrawToBitmap { get; }

        bool DrawLabelObjects { get; }
    }
}
