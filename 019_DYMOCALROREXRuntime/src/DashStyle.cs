/*
 * The six line patterns a draw command can report through IDrawCommand.DashStyle.
 */
namespace DYMO.CALROREX.Runtime
{
    public enum DashStyle
    {
        Solid,
        Dash,
        Dot,
        DashDot,
        DashDotDot,
        LongDash,
    }
}
