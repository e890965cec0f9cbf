/*
 * 34-byte version layout: two fixed 16-byte strings followed by a binary 16-bit product id.
 */
using System.Runtime.InteropServices;

namespace DYMO.PrinterCommands
{
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 34)]
    internal struct LW550_VERSION
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] HwVer;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] FwVer;
        public ushort ProdID;
    }
}
