using System.Diagnostics;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Location of text as line, span and offset; all three are -1 when not found.
    /// </summary>
    [DebuggerDisplay("{LineNumber} {SpanNumber} {SpanOffset}")]
    public readonly struct DYMOPosition
    {
        /// <summary>
        /// These static fields are not readonly, so any code can reassign NotFound or Start.
        /// </summary>
        public static DYMOPosition NotFound = new DYMOPosition(-1, -1, -1);

        public static DYMOPosition Start = new DYMOPosition(0, 0, 0);

        /// <summary>
        /// Initializes the object.
        /// </summary>
        /// <param name="line">The paragraph the text was found in</param>
        /// <param name="span">The text span the text was found in.</param>
        /// <param name="offset">The offset to the text in the text span.</param>
        public DYMOPosition(int line, int span, int offset)
        {
            LineNumber = line;
            SpanNumber = span;
            SpanOffset = offset;
        }
        /// <summary>
        /// The line the text was found in
        /// </summary>
        public int LineNumber { get; }

        /// <summary>
        /// The text span the text was found in.
        /// </summary>
        public int SpanNumber { get; }

        /// <summary>
        /// The offset to the text in the text span.
        /// </summary>
        public int SpanOffset { get; }

        /// <summary>
        /// True only when every part is zero or more, so one negative field makes the position
        /// invalid.
        /// </summary>
        public bool IsValid => LineNumber >= 0 && SpanNumber >= 0 && SpanOffset >= 0;
    }
}
