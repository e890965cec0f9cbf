/*
 * Holds immutable corner settings for a rectangle: whether it is rounded and its X and Y radii,
 * which all default to off and zero.
 */
namespace DYMO.LabelAPI
{
    public class RoundRectParameter
    {
        public bool RectIsRound { get; private set; }

        public float XRadius { get; private set; }

        public float YRadius { get; private set; }

        public RoundRectParameter(bool rectIsRound = false, float xRadius = 0f, float yRadius = 0f)
        {
            RectIsRound = rectIsRound;
            XRadius = xRadius;
            YRadius = yRadius;
        }
    }
}
