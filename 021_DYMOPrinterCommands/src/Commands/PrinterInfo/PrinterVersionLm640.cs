/*
 * Parses a 34-byte version reply into hardware and firmware strings and a binary product id. The
 * public parameterless constructor satisfies the new() constraint of PrinterVersionCommand. Real
 * parsing goes through FromData.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DYMO.PrinterCommands.Commands.PrinterInfo
{
    /// <summary>
    /// Packed as 16 + 16 + 2 bytes; ProdID is read as a ushort in the platform byte order Marshal
    /// uses.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 34)]
    internal struct Lm640Version
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] HwVer;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] FwVer;

        public ushort ProdID;
    }
    public class PrinterVersionLm640 : PrinterVersionBase
    {
        public PrinterVersionLm640() { }

        private PrinterVersionLm640(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            var version = Interop.ToStruct<Lm640Version>(data);
            // The fixed 16-byte fields are decoded as UTF-8 and stripped of NUL characters at both
            // ends.
            HardwareVer = Encoding.UTF8.GetString(version.HwVer).Trim('\0');
            FirmwareVer = Encoding.UTF8.GetString(version.FwVer).Trim('\0');
            ProductId = version.ProdID;
        }

        public static PrinterVersionLm640 FromData(byte[] data)
        {
            return new PrinterVersionLm640(data);
        }

        public override int GetResponseLength()
        {
            return Marshal.SizeOf<Lm640Version>();
        }
    }
}
