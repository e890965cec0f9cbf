/*
 * Chooses whether margins are measured for the printer or the screen.
 */
namespace DYMO.CALROREX.Runtime.TS
{
    public enum MarginType
    {
        Printer,
        Screen
    }
}
