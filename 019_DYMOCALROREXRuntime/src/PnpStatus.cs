/*
 * Decodes an eight-byte printer status buffer into an immutable snapshot: print error, battery
 * status, battery error, charge percentage and tape width. Parse reads only bytes 0 to 3. Each
 * field is set by bit tests in which a later matching test overwrites an earlier one, so the order
 * of the checks decides precedence. The constructor is public, so a status can also be built
 * directly without parsing.
 */
namespace DYMO.CALROREX.Runtime
{
    using System;
    using System.Diagnostics;
    
    using DYMO.Common;
    
    public class PnpStatus
    {
        public static class Enums
        {
            public enum PrintError
            {
                None, 
                GeneralError, 
                NoCassette, 
                NoPowerToPrint, 
            }
            
            public enum BatteryStatus
            {
                Idle, 
                Charging, 
                ChargeError, 
            }
            
            public enum BatteryError
            {
                None, 
                PowerError, 
                NoBattery, 
                NoUsbCurrent
            }
        }

        public PnpStatus.Enums.PrintError PrintError { get { return _printError; } }
        public PnpStatus.Enums.BatteryError BatteryError { get { return _batteryError; } }
        public PnpStatus.Enums.BatteryStatus BatteryStatus { get { return _batteryStatus; } }
        public int BatteryChargedPercentage { get { return _batteryChargedPercentage; } }
        public Option<TapeWidth> TapeWidth { get { return _tapeWidth; } }

        public PnpStatus(PnpStatus.Enums.PrintError printError, PnpStatus.Enums.BatteryStatus batteryStatus,
            PnpStatus.Enums.BatteryError batteryError, Option<TapeWidth> tapeWidth, int batteryChargedPercentage)
        {
            _printError = printError;
            _batteryChargedPercentage = batteryChargedPercentage;
            _tapeWidth = tapeWidth;
            _batteryStatus = batteryStatus;
            _batteryError = batteryError;
        }

        /// <summary>
        /// Throws ArgumentException for null or for any length other than 8.
        /// </summary>
        public static PnpStatus Parse(byte[] statusBuf)
        {
            if (statusBuf == null || statusBuf.Length != 8)
            {
                throw new ArgumentException("status bytes should be 8 bytes long", "statusBuf");
            }

            // The last matching check wins: NoPowerToPrint beats NoCassette, which beats
            // GeneralError. Example: byte 0 = 0x04 with byte 2 = 0x00 gives NoCassette, because
            // bit 0x40 is clear even though 0x04 is set. Byte 0 = 0x44 gives GeneralError.
            PnpStatus.Enums.PrintError printError = PnpStatus.Enums.PrintError.None;
            if (((statusBuf[0] & 0x04) != 0))
            {
                printError = PnpStatus.Enums.PrintError.GeneralError;
            }
            // This test is inverted: a cassette counts as present only while bit 0x40 is set, so
            // an all-zero byte 0 reports NoCassette.
            if ((statusBuf[0] & 64/*0x40*/) == 0)
            {
                printError = PnpStatus.Enums.PrintError.NoCassette;
            }
            if ((statusBuf[2] & 128/*0x80*/) != 0)
            {
                printError = PnpStatus.Enums.PrintError.NoPowerToPrint;
            }

            // Byte 1 codes the width as 1 to 5 for 6, 9, 12, 19 and 24 mm. The values 0 and 6, and
            // any unlisted value, leave None; an unlisted value also logs a warning.
            Option<TapeWidth> tapeWidth = Option.None<TapeWidth>();
            switch (statusBuf[1])
            {
                case 0:
                    tapeWidth = Option.None<TapeWidth>();
                    break;
                case 1:
                    tapeWidth = Option.Some<TapeWidth>(DYMO.Common.TapeWidth.tw6);
                    break;
                case 2:
                    tapeWidth = Option.Some<TapeWidth>(DYMO.Common.TapeWidth.tw9);
                    break;
                case 3:
                    tapeWidth = Option.Some<TapeWidth>(DYMO.Common.TapeWidth.tw12);
                    break;
                case 4:
                    tapeWidth = Option.Some<TapeWidth>(DYMO.Common.TapeWidth.tw19);
                    break;
                case 5:
                    tapeWidth = Option.Some<TapeWidth>(DYMO.Common.TapeWidth.tw24);
                    break;
                case 6:
                    // 32 mm tape: DYMO.Common.TapeWidth has no member for it, so the width stays None.
                    break;
                default:
                    Trace.TraceWarning("PnpStatus.Parse(): unknown tape width byte '{0}'", statusBuf[1]);
                    break;
            }

            // ChargeError (bit 0x20) is tested after Charging (bit 0x10), so with both bits set
            // the result is ChargeError.
            PnpStatus.Enums.BatteryStatus batteryStatus = PnpStatus.Enums.BatteryStatus.Idle;
            if ((statusBuf[2] & 16/*0x10*/) != 0)
            {
                batteryStatus = PnpStatus.Enums.BatteryStatus.Charging;
            }
            if ((statusBuf[2] & 32/*0x20*/) != 0)
            {
                batteryStatus = PnpStatus.Enums.BatteryStatus.ChargeError;
            }

            // The low nibble of byte 2 is used only when the status is ChargeError. Values 1 to 3
            // map to an error, and anything else stays None. Example: byte 2 = 0x22 gives
            // ChargeError with NoBattery, while 0x12 gives Charging with None.
            int batteryErrorValue = (statusBuf[2] & 15/*0x0F*/);
            PnpStatus.Enums.BatteryError batteryError = PnpStatus.Enums.BatteryError.None;
            if (batteryStatus == PnpStatus.Enums.BatteryStatus.ChargeError)
            {
                if (batteryErrorValue == 1)
                {
                    batteryError = PnpStatus.Enums.BatteryError.PowerError;
                }
                if (batteryErrorValue == 2)
                {
                    batteryError = PnpStatus.Enums.BatteryError.NoBattery;
                }
                if (batteryErrorValue == 3)
                {
                    batteryError = PnpStatus.Enums.BatteryError.NoUsbCurrent;
                }
            }

            // Copied raw with no clamping, so the value can be anything from 0 to 255.
            int batteryChargedPercentage = statusBuf[3];

            return new PnpStatus(
                printError,
                batteryStatus,
                batteryError,
                tapeWidth,
                batteryChargedPercentage);
        }

        readonly PnpStatus.Enums.PrintError _printError;
        readonly PnpStatus.Enums.BatteryStatus _batteryStatus;
        readonly PnpStatus.Enums.BatteryError _batteryError;
        readonly Option<TapeWidth> _tapeWidth;

        readonly int _batteryChargedPercentage;
    }

}
