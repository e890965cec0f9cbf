/*
 * Decodes a three-byte printer status block into tape width, carbon type, idle, battery level,
 * charging and one error identifier. Byte 0 is never read: byte 1 holds the cassette bits and byte
 * 2 the power and error bits.
 */
using System;

namespace DYMO.LabelAPI.BLE {
    class LM640ManufacturerData {
        public ETapeWidth TapeWidth { get; private set; }
        public ECarbonType CarbonType { get; private set; }
        public CommandResultStatus.EErrorID ErrorID { get; private set; }
        public EBatteryLevel BatteryLevel { get; private set; }
        public bool IsIdle { get; private set; }
        public bool IsCharging { get; private set; }

        public LM640ManufacturerData(byte[] bytes) {
            // A null array or any other length throws before any property is set.
            if (bytes == null || bytes.Length != 3) {
                throw new ArgumentException("LM640 Manufacturer data must be 3 bytes only.");
            }
            TapeWidth = (ETapeWidth)(bytes[1] & 0b00001111);
            CarbonType = (ECarbonType)((bytes[1] & 0b00010000) >> 4);
            IsIdle = ((bytes[1] & 0b00100000) >> 5) == 0;
            BatteryLevel = (EBatteryLevel)((bytes[2] & 0b00110000) >> 4);
            IsCharging = ((bytes[2] & 0b01000000) >> 6) == 1;

            var bleErrorCode = bytes[2] & 0b00001111;
            // Only one error is reported. If several flag bits are set, the first match in this
            // order wins, so error bits 0b1100 (value 12) give NotEnoughPowerToPrint, not
            // LowBattery.
            if ((bleErrorCode & 0b00000100) == 4) {
                ErrorID = CommandResultStatus.EErrorID.NotEnoughPowerToPrint;
            } else if ((bleErrorCode & 0b00001000) == 8) {
                ErrorID = CommandResultStatus.EErrorID.LowBattery;
            } else if ((bleErrorCode & 0b00000010) == 2) {
                ErrorID = CommandResultStatus.EErrorID.CutterJam;
            } else if ((bleErrorCode & 0b00000001) == 1) {
                ErrorID = CommandResultStatus.EErrorID.MediaJam;
            }
            // The cassette state supplies an error only when no flag bit matched and ErrorID still
            // holds its default value.
            if (ErrorID == CommandResultStatus.EErrorID.NotApplicable) {
                if (TapeWidth == ETapeWidth.NoCassette) {
                    ErrorID = CommandResultStatus.EErrorID.DYMOMediaMissing;
                } else if (TapeWidth == ETapeWidth.Empty) {
                    ErrorID = CommandResultStatus.EErrorID.DoorOpen;
                }
            }
        }
    }
}
