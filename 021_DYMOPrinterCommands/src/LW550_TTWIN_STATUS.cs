/*
 * 70-byte twin reply: a 6-byte header with a 16-bit length and the active-bay byte, then two
 * 32-byte bay blocks.
 */
using System.Runtime.InteropServices;

namespace DYMO.PrinterCommands
{
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 70)]
    internal struct LW550_TTWIN_STATUS
    {
        public byte Esc;
        public byte Code;
        public ushort Length;
        public byte Protocol;
        public byte ActiveBay;
        public LW550_STATUS ActiveBayStatus;
        public LW550_STATUS OtherBayStatus;
    }
}
