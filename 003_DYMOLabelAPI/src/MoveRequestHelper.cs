/*
 * Keeps a rectangle inside layout bounds by moving it, never resizing it. Each axis is corrected
 * once: an edge below the minimum is pulled onto it, otherwise an overflow past the maximum shifts
 * the rectangle back by that amount.
 */
namespace DYMO.LabelAPI
{
    public class MoveRequestHelper
    {
        public static DYMORect PrintableAreaRestrictedMoveRequest(
            DYMORect proposedLocation,
            DYMORect layoutBounds)
        {
            if (layoutBounds.Contains(proposedLocation))
            {
                return proposedLocation;
            }

            float left = proposedLocation.Left;
            float right = proposedLocation.Right;
            float top = proposedLocation.Top;
            float bottom = proposedLocation.Bottom;

            // Example: bounds 0 to 100 and proposed left 90 with width 20 (right 110) give left
            // 80; a rectangle wider than the bounds is aligned to the left edge and still extends
            // past the right.
            if (left < layoutBounds.Left)
            {
                left = layoutBounds.Left;
            }
            else if (right > layoutBounds.Right)
            {
                left -= (right - layoutBounds.Right);
            }

            if (top < layoutBounds.Top)
            {
                top = layoutBounds.Top;
            }
            else if (bottom > layoutBounds.Bottom)
            {
                top -= (bottom - layoutBounds.Bottom);
            }

            // The proposed size is kept; only the top-left corner changes.
            DYMORect limitedBounds = new DYMORect(new DYMOPoint(left, top),
                proposedLocation.Size);

            return limitedBounds;
        }
    }
}
