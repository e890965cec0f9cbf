/*
 * Single-method command that draws onto a WPF DrawingContext when executed.
 */
using System.Windows.Media;

namespace DYMO.CALROREX.Runtime.WpfDrawingContext;

internal interface IWpfCommand
{
  void Execute(DrawingContext drawingContext);
}
