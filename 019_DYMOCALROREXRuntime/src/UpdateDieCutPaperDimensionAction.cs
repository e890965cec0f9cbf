/*
 * A delegate type for a parameterless callback that returns die-cut paper dimensions.
 */
using System.Windows;

namespace DYMO.CALROREX.Runtime
{
    public delegate DieCutPaperDimensions UpdateDieCutPaperDimensionAction();
}
