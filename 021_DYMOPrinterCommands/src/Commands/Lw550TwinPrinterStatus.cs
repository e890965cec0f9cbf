/*
 * Converts a raw twin-bay status reply into two per-bay status objects, and rebuilds the reply
 * bytes from them. The byte constructor overlays the buffer on the packed LW550_TTWIN_STATUS
 * layout. It then copies every field of both LW550_STATUS blocks into Lw550PrinterStatus objects,
 * splitting the bytes that pack two 4-bit codes. ToByteArray reverses this: it fills a fresh
 * struct from the properties, packs the nibbles back and hands the struct to Interop.FromStruct.
 * Both bay objects are created by the parameterless constructor, so every path that fills them
 * runs through it first.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DYMO.PrinterCommands.Commands
{
    public class Lw550TwinPrinterStatus : IPrintStatus
    {
        public Lw550TwinPrinterStatus()
        {
            ActiveBayStatus = new Lw550PrinterStatus();
            OtherBayStatus = new Lw550PrinterStatus();
        }

        /// <summary>
        /// Chains to this() so ActiveBayStatus and OtherBayStatus exist before they are filled; a
        /// null buffer is rejected before any parsing.
        /// </summary>
        public Lw550TwinPrinterStatus(byte[] data)
            : this()
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // The Esc, Code, Length and Protocol header fields are read with the rest but are not
            // copied into any property.
            LW550_TTWIN_STATUS result = Interop.ToStruct<LW550_TTWIN_STATUS>(data);

            // Only the low nibble selects the bay, so a byte of 0x11 gives 1, Right; other values
            // still cast to EActiveBay without a check.
            ActiveBay = (EActiveBay)(result.ActiveBay & 15);

            ActiveBayStatus.PrintStatus = (EPrintStatus)result.ActiveBayStatus.PrintStatus;
            ActiveBayStatus.PrintJobID = (int)result.ActiveBayStatus.PrintJobID;
            ActiveBayStatus.LabelIndex = result.ActiveBayStatus.LabelIndex;
            ActiveBayStatus.CutterStatus = (ECutterStatus)result.ActiveBayStatus.CutterStatus;
            ActiveBayStatus.PrintHeadStatus = (EPrintHeadStatus)result.ActiveBayStatus.HeadStatus;
            ActiveBayStatus.PrintDensity = result.ActiveBayStatus.PrintDensity;
            ActiveBayStatus.MainBayStatus = (EBayStatus)result.ActiveBayStatus.MainBayStatus;
            // The trims run in order and each strips only its own character from both ends. For
            // "\b\0ABC", Trim('\0') removes nothing because '\b' is at the front, then Trim('\b')
            // leaves "\0ABC".
            ActiveBayStatus.InsertedSKU = Encoding.UTF8.GetString(result.ActiveBayStatus.SkuInfo).Trim('\0').Trim('\b').Trim('\u0002');
            ActiveBayStatus.ErrorID = (int)result.ActiveBayStatus.ErrorCode;
            ActiveBayStatus.LabelCount = result.ActiveBayStatus.LabelCount;
            // The low nibble is the power supply code and the high nibble the charging code. For
            // example, 0x12 gives EPS 2 (NotPresent) and charging 1 (Charging).
            ActiveBayStatus.EPSStatus = (EPowerSupply)(result.ActiveBayStatus.EpsAndChargingStatus & 15);
            ActiveBayStatus.ChargingStatus = (EChargingStatus)((result.ActiveBayStatus.EpsAndChargingStatus >> 4) & 15);
            // The low nibble is the battery status and the high nibble the health. For example,
            // 0x31 gives status Ok and health NeedsReplacement.
            ActiveBayStatus.BatteryStatus = (EBatteryStatus)(result.ActiveBayStatus.BatteryStatusAndHealth & 15);
            ActiveBayStatus.BatteryHealth = (EBatteryHealth)((result.ActiveBayStatus.BatteryStatusAndHealth >> 4) & 15);
            ActiveBayStatus.BatteryLevel = result.ActiveBayStatus.BatteryLevel;

            // The second bay block is decoded exactly like the active one, field for field.
            OtherBayStatus.PrintStatus = (EPrintStatus)result.OtherBayStatus.PrintStatus;
            OtherBayStatus.PrintJobID = (int)result.OtherBayStatus.PrintJobID;
            OtherBayStatus.LabelIndex = result.OtherBayStatus.LabelIndex;
            OtherBayStatus.CutterStatus = (ECutterStatus)result.OtherBayStatus.CutterStatus;
            OtherBayStatus.PrintHeadStatus = (EPrintHeadStatus)result.OtherBayStatus.HeadStatus;
            OtherBayStatus.PrintDensity = result.OtherBayStatus.PrintDensity;
            OtherBayStatus.MainBayStatus = (EBayStatus)result.OtherBayStatus.MainBayStatus;
            OtherBayStatus.InsertedSKU = Encoding.UTF8.GetString(result.OtherBayStatus.SkuInfo).Trim('\0').Trim('\b').Trim('\u0002');
            OtherBayStatus.ErrorID = (int)result.OtherBayStatus.ErrorCode;
            OtherBayStatus.LabelCount = result.OtherBayStatus.LabelCount;
            OtherBayStatus.EPSStatus = (EPowerSupply)(result.OtherBayStatus.EpsAndChargingStatus & 15);
            OtherBayStatus.ChargingStatus = (EChargingStatus)((result.OtherBayStatus.EpsAndChargingStatus >> 4) & 15);
            OtherBayStatus.BatteryStatus = (EBatteryStatus)(result.OtherBayStatus.BatteryStatusAndHealth & 15);
            OtherBayStatus.BatteryHealth = (EBatteryHealth)((result.OtherBayStatus.BatteryStatusAndHealth >> 4) & 15);
            OtherBayStatus.BatteryLevel = result.OtherBayStatus.BatteryLevel;
        }

        /// <summary>
        /// Taken from the marshalled layout, which the StructLayout Size fixes at 70 bytes.
        /// </summary>
        public int StatusSize => Marshal.SizeOf<LW550_TTWIN_STATUS>();

        /// <summary>
        /// Settable only here, and written only by the byte constructor; a default instance keeps
        /// Left (0).
        /// </summary>
        public EActiveBay ActiveBay { get; private set; }

        public Lw550PrinterStatus ActiveBayStatus { get; }

        public Lw550PrinterStatus OtherBayStatus { get; }

        /// <summary>
        /// The header fields Esc, Code, Length and Protocol are left at zero in the output. Each
        /// int property is narrowed to the struct's width, for example PrintJobID to uint and
        /// LabelIndex to ushort. The nibble packing mirrors the constructor: ChargingStatus 1 and
        /// EPSStatus 2 give (1 &lt;&lt; 4) | 2 = 0x12.
        /// </summary>
        public byte[] ToByteArray()
        {
            var status = new LW550_TTWIN_STATUS
            {
                ActiveBay = (byte) ActiveBay,
                ActiveBayStatus = new LW550_STATUS
                {
                    PrintStatus = (byte) ActiveBayStatus.PrintStatus,
                    PrintJobID = (uint) ActiveBayStatus.PrintJobID,
                    LabelIndex = (ushort) ActiveBayStatus.LabelIndex,
                    CutterStatus = (byte) ActiveBayStatus.CutterStatus,
                    HeadStatus = (byte) ActiveBayStatus.PrintHeadStatus,
                    PrintDensity = (byte) ActiveBayStatus.PrintDensity,
                    MainBayStatus = (byte) ActiveBayStatus.MainBayStatus,
                    SkuInfo = new byte[12],
                    ErrorCode = (uint) ActiveBayStatus.ErrorID,
                    LabelCount = (ushort) ActiveBayStatus.LabelCount,
                    EpsAndChargingStatus =
                        (byte)((byte)((byte)ActiveBayStatus.ChargingStatus << 4) & 0xFF | (byte)ActiveBayStatus.EPSStatus & 15),
                    BatteryStatusAndHealth = (byte)((byte)((byte)ActiveBayStatus.BatteryHealth << 4) & 0xFF | (byte)ActiveBayStatus.BatteryStatus & 15),
                    BatteryLevel = (byte) ActiveBayStatus.BatteryLevel
                },
                OtherBayStatus = new LW550_STATUS
                {
                    PrintStatus = (byte) OtherBayStatus.PrintStatus,
                    PrintJobID = (uint) OtherBayStatus.PrintJobID,
                    LabelIndex = (ushort) OtherBayStatus.LabelIndex,
                    CutterStatus = (byte) OtherBayStatus.CutterStatus,
                    HeadStatus = (byte) OtherBayStatus.PrintHeadStatus,
                    PrintDensity = (byte) OtherBayStatus.PrintDensity,
                    MainBayStatus = (byte) OtherBayStatus.MainBayStatus,
                    SkuInfo = new byte[12],
                    ErrorCode = (uint) OtherBayStatus.ErrorID,
                    LabelCount = (ushort) OtherBayStatus.LabelCount,
                    EpsAndChargingStatus =
                        (byte)((byte)((byte)OtherBayStatus.ChargingStatus << 4) & 0xFF | (byte)OtherBayStatus.EPSStatus & 15),
                    BatteryStatusAndHealth = (byte)((byte)((byte)OtherBayStatus.BatteryHealth << 4) & 0xFF | (byte)OtherBayStatus.BatteryStatus & 15),
                    BatteryLevel = (byte) OtherBayStatus.BatteryLevel
                }
            };
            // The SKU is encoded into the 12-byte array created above. If it encodes to more than
            // 12 bytes, Encoding.GetBytes throws ArgumentException, and a null SKU throws
            // ArgumentNullException.
            Encoding.UTF8.GetBytes(ActiveBayStatus.InsertedSKU, 0, ActiveBayStatus.InsertedSKU.Length, status.ActiveBayStatus.SkuInfo, 0);
            Encoding.UTF8.GetBytes(OtherBayStatus.InsertedSKU, 0, OtherBayStatus.InsertedSKU.Length, status.OtherBayStatus.SkuInfo, 0);
            // The filled struct is turned into bytes by Interop.FromStruct, the counterpart of the
            // ToStruct call the constructor uses.
            return Interop.FromStruct(status);
        }
    }
}
