/*
 * Abstract base for label shape commands that draw themselves given a drawing context, a fill
 * brush and the label.
 */
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    internal abstract class BaseDrawCommand : IDrawCommand
    {
        #region IDrawCommand Members

        public abstract void Draw(IDrawingContext drawingContext, IDYMOBrush fillBrush, ILabel<ILayoutManager> label);

        #endregion
    }
}
