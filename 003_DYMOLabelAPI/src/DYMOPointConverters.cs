using DYMO.CrossPlatform.Common.Helpers;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Some conversion routines for a DYMOPoint
    /// </summary>
    public static class DYMOPointConverters
    {
        /// <summary>
        /// Convert from Twips To Inches
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public static DYMOPoint TwipsToInches(this DYMOPoint point)
        {
            // Converts each coordinate separately and returns a new point; the input is not
            // changed.
            var oPoint = new DYMOPoint(point.X.TwipsToInches(), point.Y.TwipsToInches());
            return oPoint;
        }
    }
}
