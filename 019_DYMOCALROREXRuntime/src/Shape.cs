/*
 * Enumerates shape kinds and stroke dash patterns, and gives each member an explicit integer
 * value.
 */
using System.Windows;
using DYMO.Common;


namespace DYMO.CALROREX.Runtime
{
    public enum ShapeType
    {
        Rectangle = 0,
        Ellipse = 1,
        HorizontalLine = 2,
        VerticalLine = 3,
        Triangle = 4,
        Diamond = 5,
        /// <summary>
        /// RectangleRounded takes the next number, 6, after Diamond and does not sit next to
        /// Rectangle.
        /// </summary>
        RectangleRounded = 6,
    }

    public enum ShapeStrokeDashPattern
    {
        SolidLine = 0,
        DottedLine = 1,
        FlatDottedLine = 2,
        ShortDashes = 3,
        ShortIrregularDashes = 4,
        LongDashes = 5,
        LongIrregularDashes = 6,
        /// <summary>
        /// A separate pattern from LongIrregularDashes, with its own value 7.
        /// </summary>
        LongIrregularDashes1 = 7,
    }
}
