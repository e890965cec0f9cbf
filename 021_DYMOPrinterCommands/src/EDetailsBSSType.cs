/*
 * Network type code: zero means ad hoc, one means infrastructure.
 */
namespace DYMO.PrinterCommands
{
    public enum EDetailsBSSType
    {
        AdHoc = 0x00,
        Infrastructure = 0x01
    }
}
