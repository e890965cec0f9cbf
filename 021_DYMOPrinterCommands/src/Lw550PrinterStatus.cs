/*
 * Converts between the fixed-layout LW550_STATUS reply and the shared status properties in both
 * directions. The byte constructor marshals the reply into the struct and copies each field,
 * splitting the two packed bytes into nibble pairs. ToByteArray rebuilds the struct from the
 * properties and marshals it back. The empty constructor lets generic code create an instance just
 * to read StatusSize.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DYMO.PrinterCommands {
    /// <summary>
    /// Print status for <see cref="LW550WirelessModel"/>.
    /// </summary>
    public class Lw550PrinterStatus : PrinterStatus {
        /// <inheritdoc />
        public override int StatusSize => Marshal.SizeOf<LW550_STATUS>();

        public Lw550PrinterStatus() {
        }

        /// <summary>
        /// Creates an instance of <see cref="Lw550PrinterStatus"/> from a byte array.
        /// </summary>
        /// <param name="data">Data bytes to parse.</param>
        public Lw550PrinterStatus(byte[] data) {
            if (data == null) {
                throw new ArgumentNullException(nameof(data));
            }

            // Throws ArgumentException when data is shorter than the struct; bytes beyond it are
            // ignored.
            var responseStruct = data.ToStruct<LW550_STATUS>();
            PrintStatus = (EPrintStatus) responseStruct.PrintStatus;
            PrintJobID = (int) responseStruct.PrintJobID;
            LabelIndex = responseStruct.LabelIndex;
            CutterStatus = (ECutterStatus) responseStruct.CutterStatus;
            PrintHeadStatus = (EPrintHeadStatus) responseStruct.HeadStatus;
            PrintDensity = responseStruct.PrintDensity;
            MainBayStatus = (EBayStatus) responseStruct.MainBayStatus;
            // SKU bytes are decoded as UTF-8 and the NUL padding is trimmed.
            InsertedSKU = Encoding.UTF8.GetString(responseStruct.SkuInfo).Trim('\0');
            ErrorID = (int) responseStruct.ErrorCode;
            LabelCount = responseStruct.LabelCount;
            EPSStatus = (EPowerSupply) (responseStruct.EpsAndChargingStatus & 0xF);
            ChargingStatus = (EChargingStatus) ((responseStruct.EpsAndChargingStatus >> 4) & 0xF);
            // The low nibble is battery status and the high nibble is health: 0x13 gives status 3
            // and health 1.
            BatteryStatus = (EBatteryStatus) (responseStruct.BatteryStatusAndHealth & 0xF);
            BatteryHealth = (EBatteryHealth) ((responseStruct.BatteryStatusAndHealth >> 4) & 0xF);
            BatteryLevel = responseStruct.BatteryLevel;
            DebugParseResult();
        }

        public override byte[] ToByteArray() {
            // Each nibble pair is masked before combining, so values above 15 lose their high
            // bits.
            var responseStruct = new LW550_STATUS {
                PrintStatus = (byte) PrintStatus,
                PrintJobID = (uint) PrintJobID,
                LabelIndex = (ushort) LabelIndex,
                CutterStatus = (byte) CutterStatus,
                HeadStatus = (byte) PrintHeadStatus,
                PrintDensity = (byte) PrintDensity,
                MainBayStatus = (byte) MainBayStatus,
                SkuInfo = new byte[12],
                ErrorCode = (uint) ErrorID,
                LabelCount = (ushort) LabelCount,
                EpsAndChargingStatus = (byte) (((byte) ChargingStatus << 4) & 0xF0 | (byte) EPSStatus & 0x0F),
                BatteryStatusAndHealth = (byte) (((byte) BatteryHealth << 4) & 0xF0 | (byte) BatteryStatus & 0x0F),
                BatteryLevel = (byte) BatteryLevel
            };
            // InsertedSKU must encode to at most 12 UTF-8 bytes, or GetBytes throws.
            Encoding.UTF8.GetBytes(InsertedSKU, 0, InsertedSKU.Length, responseStruct.SkuInfo, 0);
            return responseStruct.FromStruct();
        }
    }
}
