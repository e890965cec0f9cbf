/*
 * Computes where an item's top-left corner sits inside a container for a given horizontal and
 * vertical alignment.
 */
#pragma warning disable 1591

namespace DYMO.LabelAPI
{
    public static class AlignmentHelpers
    {
        /// <summary>
        /// adjusts a point for a box taking into account aligmnment spacing
        /// </summary>
        /// <param name="hAlign"></param>
        /// <param name="vAlign"></param>
        /// <param name="containerSize"></param>
        /// <param name="itemSize"></param>
        /// <returns></returns>
        public static DYMOPoint AdjustForAlignments(EHorizAlignment hAlign, EVertAlignment vAlign, DYMOSize containerSize, DYMOSize itemSize)
        {
            // Left and Top keep a zero offset; only Center/Right and Middle/Bottom move the item.
            // Example: container width 100 and item width 40 give 30 for Center and 60 for Right;
            // an item wider than the container gives a negative offset.
            float offsetX = 0.0f;
            float offsetY = 0.0f;
            if (hAlign == EHorizAlignment.Center)
            {
                offsetX = containerSize.Width / 2f - itemSize.Width / 2f;
            }
            else if(hAlign == EHorizAlignment.Right)
            {
                offsetX = containerSize.Width - itemSize.Width;
            }

            if(vAlign == EVertAlignment.Middle)
            {
                offsetY = containerSize.Height / 2f - itemSize.Height / 2f;
            }
            else if(vAlign == EVertAlignment.Bottom)
            {
                offsetY = containerSize.Height - itemSize.Height;
            }
            return new DYMOPoint(offsetX, offsetY);
        }
    }
}
