using DYMO.CrossPlatform.Common.Helpers;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Conversion routines specific to DYMOSize objects
    /// </summary>
    public static class DYMOSizeConverters
    {
         /// <summary>
         ///  Convert Coordinates from twips to inches
         /// </summary>
         /// <param name="size"></param>
         /// <returns></returns>
        public static DYMOSize TwipsToInches(this DYMOSize size)
        {
            // A new size is returned with both sides converted; the input size is left unchanged.
            var dymoSize = new DYMOSize(size.Width.TwipsToInches(), size.Height.TwipsToInches());
            return dymoSize;
        }
    }
}
