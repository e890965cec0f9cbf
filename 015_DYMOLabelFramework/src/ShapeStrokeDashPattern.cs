using System;
using System.Runtime.InteropServices;

namespace DYMO.Label.Framework
{
    /// <summary>
    /// Values cross the COM boundary as plain integers. Never renumber existing members; give new
    /// patterns new values. Zero is SolidLine, so an unset field or a default value always draws a
    /// solid line.
    /// </summary>
    [Guid("6B33CA7E-7000-416F-B865-B15F9601FBB8")]
    [ComVisible(true)]
    public enum ShapeStrokeDashPattern
    {
        /// <summary>
        /// Specifies a solid line. This member is a member of the ShapeStrokeDashPattern enumerated type.
        /// </summary>
        SolidLine = 0,
        /// <summary>
        /// Specifies a line consisting of dots. This member is a member of the ShapeStrokeDashPattern enumerated type.
        /// </summary>
        DottedLine = 1,
        /// <summary>
        /// Specifies a line consisting of square dots. This member is a member of the ShapeStrokeDashPattern enumerated type.
        /// </summary>
        FlatDottedLine = 2,
        /// <summary>
        /// Specifies a line with short dashes. This member is a member of the ShapeStrokeDashPattern enumerated type.
        /// </summary>
        ShortDashes = 3,
        /// <summary>
        /// Specifies a line with short irregular dashes. This member is a member of the ShapeStrokeDashPattern enumerated type.
        /// </summary>
        ShortIrregularDashes = 4,
        /// <summary>
        /// Specifies a line with long dashes. This member is a member of the ShapeStrokeDashPattern enumerated type.
        /// </summary>
        LongDashes = 5,
        /// <summary>
        /// Specifies a line with long irregular dashes. This member is a member of the ShapeStrokeDashPattern enumerated type.
        /// </summary>
        LongIrregularDashes = 6,
        /// <summary>
        /// Specifies a line with alternating dots and long irregular dashes. This member is a member of the ShapeStrokeDashPattern enumerated type.
        /// </summary>
        LongIrregularDashes1 = 7
    }
}
