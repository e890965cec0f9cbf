/*
 * A status that reports its serialized size and produces its bytes.
 */
namespace DYMO.PrinterCommands
{
    public interface IPrintStatus
    {
        int StatusSize { get; }
        byte[] ToByteArray();
    }
}
