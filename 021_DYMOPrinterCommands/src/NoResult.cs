/*
 * Empty abstract class with no members, so it cannot be instantiated.
 */
namespace DYMO.PrinterCommands
{
    public abstract class NoResult
    {
    }
}
