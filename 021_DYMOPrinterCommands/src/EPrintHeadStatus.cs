/*
 * Print head state codes; zero means ok.
 */
namespace DYMO.PrinterCommands
{
    public enum EPrintHeadStatus
    {
        Ok = 0x00,
        Overheated = 0x01,
        Unknown = 0x02
    }
}
