/*
 * Reports, for a StyledText, whether one font or color attribute has the same value throughout.
 * Each check takes its reference value from the element that FP.First yields, then returns true
 * unless FP.Exists finds an element whose value differs. When FP.First yields null, every check
 * returns true. The methods share no state and can be called in any order.
 */
using DYMO.Common;
using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX
{
    public static class StyledTextUtils
    {
        /// <summary>
        /// Example: sizes 10, 10, 12 give false because 12 differs from 10, while sizes 10, 10, 10
        /// give true. Sizes are compared as doubles with exact inequality, so 10.0 and 10.0000001
        /// count as different.
        /// </summary>
        public static bool IsUniformFontSize(StyledText styledText)
        {
            var firstStyle = FP.First(styledText);

            // This null check runs before any attribute is read, so null gives true rather than a
            // dereference.
            if (firstStyle == null)
            {
                return true;
            }

            double firstFontSize = firstStyle.Attributes.FontInfo.Size;
            return !FP.Exists(styledText, el => el.Attributes.FontInfo.Size != firstFontSize);
        }

        public static bool IsUniformFontName(StyledText styledText)
        {
            var firstStyle = FP.First(styledText);

            if (firstStyle == null)
            {
                return true;
            }

            // String inequality in C# is ordinal and case-sensitive, so "Arial" and "arial" count
            // as different names.
            string firstFontName = firstStyle.Attributes.FontInfo.Name;
            return !FP.Exists(styledText, el => el.Attributes.FontInfo.Name != firstFontName);
        }

        public static bool IsUniformBold(StyledText styledText)
        {
            var firstStyle = FP.First(styledText);

            if (firstStyle == null)
            {
                return true;
            }

            // Only the bold flag is compared here, and an element's size or name has no effect on
            // the result.
            bool firstBold = firstStyle.Attributes.FontInfo.IsBold;
            return !FP.Exists(styledText, el => el.Attributes.FontInfo.IsBold != firstBold);
        }

        public static bool IsUniformItalic(StyledText styledText)
        {
            var firstStyle = FP.First(styledText);

            if (firstStyle == null)
            {
                return true;
            }

            bool firstItalic = firstStyle.Attributes.FontInfo.IsItalic;
            return !FP.Exists(styledText, el => el.Attributes.FontInfo.IsItalic != firstItalic);
        }

        public static bool IsUniformUnderline(StyledText styledText)
        {
            var firstStyle = FP.First(styledText);

            if (firstStyle == null)
            {
                return true;
            }

            bool firstUnderline = firstStyle.Attributes.FontInfo.IsUnderline;
            return !FP.Exists(styledText, el => el.Attributes.FontInfo.IsUnderline != firstUnderline);
        }

        public static bool IsUniformTextColor(StyledText styledText)
        {
            var firstStyle = FP.First(styledText);

            if (firstStyle == null)
            {
                return true;
            }

            // Color is read from Attributes directly rather than from FontInfo, as in the other
            // checks.
            var firstColor = firstStyle.Attributes.TextColor;
            return !FP.Exists(styledText, el => el.Attributes.TextColor != firstColor);
        }

    }
}
