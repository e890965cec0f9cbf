/*
 * Converts between the fixed-layout LM640_STATUS reply and the shared status properties. The byte
 * constructor marshals the reply into the struct and copies each field. It uses constants for
 * values this model does not report and derives battery status from the battery level. ToByteArray
 * packs the properties back into the struct. The empty constructor lets generic code create an
 * instance just to read StatusSize.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DYMO.PrinterCommands {
    /// <summary>
    /// Print status for <see cref="LM640WirelessModel"/>.
    /// </summary>
    public class Lm640PrinterStatus : PrinterStatus {
        /// <inheritdoc />
        public override int StatusSize => Marshal.SizeOf<LM640_STATUS>();

        public Lm640PrinterStatus() {
        }

        /// <summary>
        /// Creates an instance of <see cref="Lm640PrinterStatus"/> from a byte array.
        /// </summary>
        /// <param name="data">Data bytes to parse.</param>
        public Lm640PrinterStatus(byte[] data) {
            if (data == null) {
                throw new ArgumentNullException(nameof(data));
            }

            // ToStruct throws ArgumentException when data is shorter than the struct; extra
            // trailing bytes are ignored.
            var responseStruct = data.ToStruct<LM640_STATUS>();
            PrintStatus = (EPrintStatus) responseStruct.PrintStatus;
            PrintJobID = (int) responseStruct.PrintJobID;
            LabelIndex = responseStruct.LabelIndex;
            CutterStatus = (ECutterStatus) responseStruct.CutterStatus;
            // The struct carries no head status or density, so fixed Ok and 100 are set, and
            // neither is written back by ToByteArray.
            PrintHeadStatus = EPrintHeadStatus.Ok;
            PrintDensity = 100;
            MainBayStatus = (EBayStatus) responseStruct.MainBayStatus;
            // SKU bytes are decoded as UTF-8 and the NUL padding is trimmed.
            InsertedSKU = Encoding.UTF8.GetString(responseStruct.SkuInfo).Trim('\0');
            ErrorID = (int) responseStruct.ErrorCode;
            LabelCount = responseStruct.LabelCount;
            // The low nibble is power supply and the high nibble is charging state: 0x21 gives EPS
            // 1 and charging 2.
            EPSStatus = (EPowerSupply) (responseStruct.EpsAndChargingStatus & 0xF);
            ChargingStatus = (EChargingStatus) ((responseStruct.EpsAndChargingStatus >> 4) & 0xF);
            BatteryStatus = BatteryLevelToStatus(responseStruct.BatteryLevel);
            BatteryHealth = EBatteryHealth.NoInfo;
            BatteryLevel = responseStruct.BatteryLevel;
            DebugParseResult();
        }

        public override byte[] ToByteArray() {
            var responseStruct = new LM640_STATUS {
                PrintStatus = (byte) PrintStatus,
                PrintJobID = (uint) PrintJobID,
                LabelIndex = (ushort) LabelIndex,
                CutterStatus = (byte) CutterStatus,
                MainBayStatus = (byte) MainBayStatus,
                SkuInfo = new byte[12],
                ErrorCode = (uint) ErrorID,
                LabelCount = (ushort) LabelCount,
                EpsAndChargingStatus = (byte) (((byte) ChargingStatus << 4) & 0xF0 | (byte) EPSStatus & 0x0F),
                BatteryLevel = (byte) BatteryLevel
            };
            // InsertedSKU must encode to at most 12 UTF-8 bytes or GetBytes throws; shorter values
            // leave NUL padding behind.
            Encoding.UTF8.GetBytes(InsertedSKU, 0, InsertedSKU.Length, responseStruct.SkuInfo, 0);
            return responseStruct.FromStruct();
        }

        /// <summary>
        /// Level 0 means not installed, above 50 Ok, 31 to 50 Low, 6 to 30 critically low, and 1 to
        /// 5 empty; 40 gives Low.
        /// </summary>
        private static EBatteryStatus BatteryLevelToStatus(int level) {
            if (level == 0) {
                return EBatteryStatus.UnknownNotInstalled;
            }

            if (level > 50) {
                return EBatteryStatus.Ok;
            }

            if (level > 30) {
                return EBatteryStatus.Low;
            }

            if (level > 5) {
                return EBatteryStatus.CriticallyLow;
            }

            return EBatteryStatus.TooLowEmpty;
        }
    }
}
