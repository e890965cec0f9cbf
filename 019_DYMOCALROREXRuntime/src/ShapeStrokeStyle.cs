using System.Collections.Generic;
using System.Windows.Media;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// Default shape style based on the list of available stroke dash patterns
    /// </summary>
    public class ShapeStrokeStyle : Dictionary<ShapeStrokeDashPattern, DoubleCollection>
    {
        /// <summary>
        /// Each entry maps a pattern to WPF dash and gap lengths, measured in multiples of the pen
        /// thickness. Every pattern the renderer asks for must be added here, because the lookup
        /// below has no fallback.
        /// </summary>
        public ShapeStrokeStyle()
        {
            // any dot value smaller than 2 visually looks the same even if the printed
            // label is in different modes (color, monochrome)
            // to avoid non-consistence colors and rendering, it must be at least 2
            Add(ShapeStrokeDashPattern.SolidLine, new DoubleCollection {1.0, 0.0});
            // A zero-length dash drawn with a round cap becomes a dot as wide as the pen, and the
            // gap of 2 keeps the dots apart.
            Add(ShapeStrokeDashPattern.DottedLine, new DoubleCollection() {0.0, 2.0});
            Add(
                ShapeStrokeDashPattern.FlatDottedLine,
                new DoubleCollection { 1.0, 2.0 });
            Add(
                ShapeStrokeDashPattern.ShortDashes,
                new DoubleCollection { 3.0, 2.0 });
            Add(
                ShapeStrokeDashPattern.ShortIrregularDashes,
                new DoubleCollection { 1.0, 2.0, 4.0, 2.0 });
            Add(
                ShapeStrokeDashPattern.LongDashes,
                new DoubleCollection { 7.0, 3.0 });
            Add(
                ShapeStrokeDashPattern.LongIrregularDashes,
                new DoubleCollection { 1.0, 2.0, 7.0, 2.0 });
            Add(
                ShapeStrokeDashPattern.LongIrregularDashes1,
                new DoubleCollection { 6.0, 2.0, 1.0, 2.0, 1.0, 2.0 });
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for a pattern that has no entry in the
        /// constructor.
        /// </summary>
        public DoubleCollection GetStyleValue(ShapeStrokeDashPattern pattern)
        {
            return this[pattern];
        }
    }
}
