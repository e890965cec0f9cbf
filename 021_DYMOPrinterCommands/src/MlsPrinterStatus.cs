/*
 * Converts between the fixed-layout MLS_STATUS reply and the shared status properties, adding a
 * second bay, a media type per bay and print alignment. The struct has no SKU text or label count.
 * So the byte constructor fills InsertedSKU from the main media type number and LabelCount with
 * 999, and ToByteArray drops both. Equals extends the shared comparison with the four extra
 * fields. The empty constructor lets generic code read StatusSize.
 */
using System;
using System.Runtime.InteropServices;

namespace DYMO.PrinterCommands {
    /// <summary>
    /// Print status for <see cref="PC12WiFiModel"/>.
    /// </summary>
    public class MlsPrinterStatus : PrinterStatus {
        public EPrintAlignment PrintAlignment { get; set; }
        public int MainBayMediaType { get; set; }
        public int SecondaryBayMediaType { get; set; }
        public EBayStatus SecondaryBayStatus { get; set; }

        /// <inheritdoc />
        public override int StatusSize => Marshal.SizeOf<MLS_STATUS>();

        public MlsPrinterStatus() {
        }

        /// <summary>
        /// Creates an instance of <see cref="MlsPrinterStatus"/> from a byte array.
        /// </summary>
        /// <param name="data">Data bytes to parse.</param>
        public MlsPrinterStatus(byte[] data) {
            if (data == null) {
                throw new ArgumentNullException(nameof(data));
            }

            // Throws ArgumentException when data is shorter than the struct.
            var responseStruct = data.ToStruct<MLS_STATUS>();
            PrintStatus = (EPrintStatus) responseStruct.PrintStatus;
            PrintJobID = (int) responseStruct.PrintJobID;
            LabelIndex = responseStruct.LabelIndex;
            CutterStatus = (ECutterStatus) responseStruct.CutterStatus;
            PrintHeadStatus = (EPrintHeadStatus) responseStruct.HeadStatus;
            PrintDensity = responseStruct.PrintDensity;
            MainBayStatus = (EBayStatus) responseStruct.MainBayStatus;
            MainBayMediaType = responseStruct.MainMediaType;
            SecondaryBayStatus = (EBayStatus) responseStruct.SecondaryBayStatus;
            SecondaryBayMediaType = responseStruct.SecondaryMediaType;
            // The media type number becomes the SKU as decimal text: type 7 gives "7".
            InsertedSKU = responseStruct.MainMediaType.ToString();
            ErrorID = (int) responseStruct.ErrorCode;
            // LabelCount is always 999 for this model.
            LabelCount = 999;
            EPSStatus = (EPowerSupply) (responseStruct.EpsAndChargingStatus & 0xF);
            ChargingStatus = (EChargingStatus) ((responseStruct.EpsAndChargingStatus >> 4) & 0xF);
            BatteryStatus = (EBatteryStatus) (responseStruct.BatteryStatusAndHealth & 0xF);
            BatteryHealth = (EBatteryHealth) ((responseStruct.BatteryStatusAndHealth >> 4) & 0xF);
            BatteryLevel = responseStruct.BatteryLevel;
            PrintAlignment = (EPrintAlignment) responseStruct.PrintAlignment;
            DebugParseResult();
        }

        /// <inheritdoc />
        public override byte[] ToByteArray() {
            // Byte casts keep only the low 8 bits, so a media type of 300 is written as 44.
            var responseStruct = new MLS_STATUS {
                PrintStatus = (byte) PrintStatus,
                PrintJobID = (UInt32) PrintJobID,
                LabelIndex = (UInt16) LabelIndex,
                CutterStatus = (byte) CutterStatus,
                HeadStatus = (byte) PrintHeadStatus,
                PrintDensity = (byte) PrintDensity,
                MainBayStatus = (byte) MainBayStatus,
                MainMediaType = (byte) MainBayMediaType,
                SecondaryBayStatus = (byte) SecondaryBayStatus,
                SecondaryMediaType = (byte) SecondaryBayMediaType,
                ErrorCode = (UInt32) ErrorID,
                EpsAndChargingStatus = (byte) (((byte) ChargingStatus << 4) & 0xF0 | (byte) EPSStatus & 0x0F),
                BatteryStatusAndHealth = (byte) (((byte) BatteryHealth << 4) & 0xF0 | (byte) BatteryStatus & 0x0F),
                BatteryLevel = (byte) BatteryLevel,
                PrintAlignment = (byte) PrintAlignment
            };
            // InsertedSKU and LabelCount are not in the struct, so a round trip resets them to the
            // media type text and 999.
            return responseStruct.FromStruct();
        }

        /// <inheritdoc />
        public override int GetHashCode() {
            return base.GetHashCode();
        }

        /// <inheritdoc />
        public override bool Equals(object o) {
            // Base Equals already requires a PrinterStatus with equal shared fields. The cast adds
            // that o must also be an MlsPrinterStatus, so Lm640 or Lw550 statuses compare unequal.
            if (base.Equals(o)) {
                var status = o as MlsPrinterStatus;
                if (status != null && PrintAlignment == status.PrintAlignment && MainBayMediaType == status.MainBayMediaType && SecondaryBayMediaType == status.SecondaryBayMediaType && SecondaryBayStatus == status.SecondaryBayStatus)
                    return true;
            }

            return false;
        }
    }
}
