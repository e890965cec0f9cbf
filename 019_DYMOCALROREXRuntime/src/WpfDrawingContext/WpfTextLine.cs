/*
 * One laid-out line: its draw commands in order and its total width.
 */
using System.Collections.Generic;
namespace DYMO.CALROREX.Runtime.WpfDrawingContext
{
    internal class WpfTextLine
    {
        public readonly List<IWpfCommand> Commands = new List<IWpfCommand>();
        public float LineWidth { get; set; }
    }
}
