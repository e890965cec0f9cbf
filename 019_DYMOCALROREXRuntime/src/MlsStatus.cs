/*
 * Decodes a fixed 28-byte printer status record into typed fields. The internal constructor
 * rejects any other length, then reads each field at a fixed offset. Single bytes are cast to the
 * nested enums, 16- and 32-bit integers come through BitConverter, and two bytes are split into
 * low and high nibbles. Casts are not range-checked, so an unlisted value is kept as a bare number
 * in the enum. TapeWidth derives a width from the main bay's media code, and the nested Enums
 * class holds the enum types the fields are cast to.
 */
using System;
using DYMO.Common;

namespace DYMO.CALROREX.Runtime {
    public class MlsStatus {
        public MlsStatus.Enums.PrintStatus PrintStatus { get; private set; }

        public long PrintJobID { get; private set; }

        public int LabelIndex { get; private set; }

        public MlsStatus.Enums.CutterStatus CutterStatus { get; private set; }

        public MlsStatus.Enums.PrintHeadStatus PrintHeadStatus { get; private set; }

        public byte PrintDensity { get; private set; }

        public MlsStatus.Enums.BayStatus MainBayStatus { get; private set; }

        public long MainBayMediaType { get; private set; }

        public MlsStatus.Enums.BayStatus SecondaryBayStatus { get; private set; }

        public long SecondaryBayMediaType { get; private set; }

        public MlsStatus.Enums.EpsStatus EpsStatus { get; private set; }

        public MlsStatus.Enums.ChargingStatus ChargingStatus { get; private set; }

        public MlsStatus.Enums.BatteryStatus BatteryStatus { get; private set; }

        public MlsStatus.Enums.BatteryHealth BatteryHealth { get; private set; }

        public byte BatteryLevel { get; private set; }

        public MlsStatus.Enums.ErrorCode Error { get; private set; }

        public MlsStatus.Enums.PrintAlignment PrintAlignment { get; private set; }

        /// <summary>
        /// Layout: 0 status, 1–4 job id, 5–6 label index, 7 cutter, 8 print head, 9 density, 10
        /// main bay, 11–14 main media, 15 secondary bay, 16–19 secondary media, 20–21 power and
        /// battery nibbles, 22 battery level, 23–26 error, 27 alignment. Together these fill
        /// exactly 28 bytes.
        /// </summary>
        internal MlsStatus(byte[] statusBuf) {
            if (statusBuf == null || statusBuf.Length != 28) {
                throw new ArgumentException("status bytes should be 28 bytes long", "statusBuf");
            }

            this.PrintStatus = (MlsStatus.Enums.PrintStatus)statusBuf [0];
            // Unsigned 32-bit values are widened to long, so a job id above int.MaxValue stays
            // positive.
            this.PrintJobID = BitConverter.ToUInt32(statusBuf, 1);
            this.LabelIndex = BitConverter.ToUInt16(statusBuf, 5);
            this.CutterStatus = (MlsStatus.Enums.CutterStatus)statusBuf [7];
            this.PrintHeadStatus = (MlsStatus.Enums.PrintHeadStatus)statusBuf [8];
            this.PrintDensity = statusBuf [9];
            this.MainBayStatus = (MlsStatus.Enums.BayStatus)statusBuf [10];
            this.MainBayMediaType = BitConverter.ToUInt32(statusBuf, 11);
            this.SecondaryBayStatus = (MlsStatus.Enums.BayStatus)statusBuf [15];
            this.SecondaryBayMediaType = BitConverter.ToUInt32(statusBuf, 16);
            // Byte 20 packs two fields: the low nibble is the EPS status and the high nibble the
            // charging status. For example, 0x21 gives EPS 1 (EpsPresent) and charging 2
            // (TrickleCharging).
            this.EpsStatus = (MlsStatus.Enums.EpsStatus)(statusBuf [20] & 15);
            this.ChargingStatus = (MlsStatus.Enums.ChargingStatus)((statusBuf [20] & 240) >> 4);
            // Byte 21 is split the same way, into battery status in the low nibble and battery
            // health in the high nibble.
            this.BatteryStatus = (MlsStatus.Enums.BatteryStatus)(statusBuf [21] & 15);
            this.BatteryHealth = (MlsStatus.Enums.BatteryHealth)((statusBuf [21] & 240) >> 4);
            this.BatteryLevel = statusBuf [22];
            // The unsigned error value is cast straight to ErrorCode, so codes missing from the
            // enum stay numeric.
            this.Error = (MlsStatus.Enums.ErrorCode)BitConverter.ToUInt32(statusBuf, 23);
            // PrintAlignment is a flags enum, so a byte of 3 reads as Center | Bottom.
            this.PrintAlignment = (MlsStatus.Enums.PrintAlignment)statusBuf [27];
        }

        /// <summary>
        /// Maps the main bay's media code to a tape width; only the main bay is considered. None
        /// means the code is not in this table or no tape is inserted.
        /// </summary>
        public Option<TapeWidth> TapeWidth {
            get {
                // MainBayMediaType is a long, so each case label is compared against the widened
                // 32-bit code.
                switch (this.MainBayMediaType) {
                case 1:
                case 6:
                case 11:
                case 19:
                case 53710:
                case 53713:
                case 53715:
                case 53718:
                case 53721:
                    return Option.Some<TapeWidth>(DYMO.Common.TapeWidth.tw24);
                case 2:
                case 7:
                case 12:
                case 20:
                case 16954:
                case 16956:
                case 45800:
                case 45803:
                case 45804:
                case 45805:
                case 45806:
                case 45807:
                case 45808:
                case 45809:
                case 45811:
                    return Option.Some<TapeWidth>(DYMO.Common.TapeWidth.tw19);
                case 3:
                case 8:
                case 13:
                case 21:
                case 16953:
                case 16955:
                case 45010:
                case 45011:
                case 45012:
                case 45013:
                case 45014:
                case 45015:
                case 45016:
                case 45017:
                case 45018:
                case 45019:
                case 45020:
                case 45021:
                    return Option.Some<TapeWidth>(DYMO.Common.TapeWidth.tw12);
                case 5:
                case 10:
                case 15:
                case 23:
                case 40910:
                case 40914:
                case 40915:
                case 41913:
                    return Option.Some<TapeWidth>(DYMO.Common.TapeWidth.tw9);
                case 4:
                case 9:
                case 14:
                case 22:
                case 43610:
                case 43613:
                    return Option.Some<TapeWidth>(DYMO.Common.TapeWidth.tw6);
                // These four codes are listed on their own but return None exactly as the default
                // branch does.
                case 16:
                case 17:
                case 18:
                case 24:
                    return Option.None<TapeWidth>();
                default:
                    return Option.None<TapeWidth>();
                }
            }
        }

        public static class Enums {
            public const byte BATTERY_LEVEL_UNKNOWN = 255;

            /// <summary>
            /// Members number from 0 upward, so byte 0 maps directly: 0 Idle, 1 Printing, 2 Error.
            /// </summary>
            public enum PrintStatus {
                Idle,
                Printing,
                Error
            }

            public enum CutterStatus {
                NoCutter,
                Idle,
                Cutting,
                Cleaning,
                Jammed
            }

            public enum PrintHeadStatus {
                OK,
                Overheated,
                Unknown
            }

            /// <summary>
            /// Runs from 0 (Unknown) to 10 (MediaCounterfeit) and is shared by both bays.
            /// </summary>
            public enum BayStatus {
                Unknown,
                Open,
                NoMedia,
                MediaInsertedImproperly,
                MediaStatusUnknown,
                MediaEmpty,
                MediaCriticallyLow,
                MediaLow,
                MediaOK,
                MediaJammed,
                MediaCounterfeit
            }

            public enum EpsStatus {
                Unknown,
                EpsPresent,
                EpsNotPresent
            }

            public enum ChargingStatus {
                NotApplicable,
                Charging,
                TrickleCharging,
                ChargingFailure
            }

            public enum BatteryStatus {
                Unknown,
                OK,
                Low,
                CriticallyLow,
                Empty
            }

            public enum BatteryHealth {
                NoInfo,
                Healthy,
                MidLife,
                NeedsReplacement
            }

            /// <summary>
            /// Explicit values leave gaps (3–15, 29–47, 50–79). A status carrying a gap value is
            /// kept as a number rather than rejected.
            /// </summary>
            public enum ErrorCode {
                NotApplicable = 0,
                SystemFailure = 1,
                InvalidROMImage = 2,
                NoMediaInstalled = 16,
                MediaInsertedImproperly = 17,
                MediaJammed = 18,
                OutOfMedia = 19,
                UnknownMedia = 20,
                LowOnMedia = 21,
                DoorOpen = 22,
                PrintCancelled = 23,
                PrintHeadOverheated = 24,
                CutterJammed = 25,
                CutterNotInstalled = 26,
                CutterNeedsMaintenance = 27,
                NotEnoughPowerToPrint = 28,
                BatteryCriticallyLow = 48,
                BatteryLow = 49,
                CommunicationFailure = 80,
                AuthenticationFailure = 81,
                ConnectionFailure = 82,
                WirelessInterfaceFailure = 83,
                USBFailure = 84,
                EthernetFailure = 85,
                NFCFailure = 86,
                InternetConnectionFailure = 87,
                WirelessConnectionIssue = 88,
                DHCPFailure = 89,
                GoogleCloudPrintFailure = 90,
                LinkFailure = 91
            }

            /// <summary>
            /// Values are distinct powers of two so that they can be combined.
            /// </summary>
            [Flags]
            public enum PrintAlignment {
                Center = 1,
                Bottom = 2,
                Top = 4
            }
        }
    }

}
