using System.Runtime.InteropServices;

namespace DYMO.LabelAPI.Mac.Printers.IOKit.CoreFoundation
{
    /// <summary>
    /// The 16 bytes of a CFUUID, passed by value to QueryInterface.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CFUUIDBytes
    {
        public byte byte0, byte1, byte2, byte3, byte4, byte5, byte6, byte7;
        public byte byte8, byte9, byte10, byte11, byte12, byte13, byte14, byte15;
    }
}
