/*
 * Parses a 34-byte version reply whose product id arrives as two characters of hex text rather
 * than a binary number. A parsed id is stored only when it maps to a known model, so unrecognised
 * or malformed ids leave ProductId at 0. The public parameterless constructor exists for the new()
 * constraint, and FromData is the parsing entry.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace DYMO.PrinterCommands.Commands.PrinterInfo
{
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 34)]
    internal struct Lw550Version
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] HwVer;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] FwVer;

        /// <summary>
        /// Two bytes of text, not a binary ushort, unlike the Lm640 layout.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] ProdID;
    }

    public class PrinterVersionLw5 : PrinterVersionBase
    {
        public PrinterVersionLw5() {}

        private PrinterVersionLw5(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            var version = Interop.ToStruct<Lw550Version>(data);
            HardwareVer = Encoding.UTF8.GetString(version.HwVer).Trim('\0');
            FirmwareVer = Encoding.UTF8.GetString(version.FwVer).Trim('\0');
            ushort pid;
            // For example, the text "2B" parses as 0x2B, which is LabelWriter550TwinTurbo, and is
            // kept only if CommandUtils.PidToModel does not return Unknown. Two hex characters
            // reach at most 0xFF, so LabelManager640 (0x1010) cannot be expressed here.
            if (ushort.TryParse(Encoding.UTF8.GetString(version.ProdID).Trim('\0'), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out pid) && CommandUtils.PidToModel((PID)pid) != PrinterModel.Unknown)
            {
                ProductId = pid;
            }
        }

        public static PrinterVersionLw5 FromData(byte[] data)
        {
            return new PrinterVersionLw5(data);
        }

        public override int GetResponseLength()
        {
            return Marshal.SizeOf<Lw550Version>();
        }
    }
}
