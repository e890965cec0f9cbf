/*
 * Decodes the 8-byte status block that a printer returns over its PNP interface into a snapshot of
 * print error, battery state, battery error, tape width and charge level. Parse reads bytes 0 to 3
 * bit by bit and ignores bytes 4 to 7. The other members only return what Parse found.
 */
namespace DYMO.LabelAPI.Windows
{
    #region Using Directives

    using System;
    using System.Diagnostics;

    #endregion

    public class PnpStatus
    {
        public static class Enums
        {
            public enum PrintError
            {
                None = 0,
                GeneralError = 1,
                NoCassette = 2,
                NoPowerToPrint = 3
            }

            public enum BatteryStatus
            {
                Idle = 0,
                Charging = 1,
                ChargeError = 2
            }

            public enum BatteryError
            {
                None = 0,
                PowerError = 1,
                NoBattery = 2,
                NoUsbCurrent = 3
            }
        }

        /// <summary>
        /// Stores the values as given with no range check, so the percentage can be any int.
        /// </summary>
        public PnpStatus(
            Enums.PrintError printError,
            Enums.BatteryStatus batteryStatus,
            Enums.BatteryError batteryError,
            ETapeWidth tapeWidth,
            int batteryChargedPercentage)
        {
            _printError = printError;
            _batteryChargedPercentage = batteryChargedPercentage;
            _tapeWidth = tapeWidth;
            _batteryStatus = batteryStatus;
            _batteryError = batteryError;
        }

        public Enums.PrintError PrintError
        {
            get { return _printError; }
        }

        public Enums.BatteryError BatteryError
        {
            get { return _batteryError; }
        }

        public Enums.BatteryStatus BatteryStatus
        {
            get { return _batteryStatus; }
        }

        public int BatteryChargedPercentage
        {
            get { return _batteryChargedPercentage; }
        }

        public ETapeWidth TapeWidth
        {
            get { return _tapeWidth; }
        }

        /// <summary>
        /// Parse 8 byte array returned by the printer's PNP interface
        /// </summary>
        public static PnpStatus Parse(byte[] statusBuf)
        {
            // A null buffer, or one of any length other than 8, throws ArgumentException before
            // any byte is read.
            if (statusBuf == null || statusBuf.Length != 8)
            {
                throw new ArgumentException("status bytes should be 8 bytes long", "statusBuf");
            }

            // The three checks below run in order and each overwrites the result before it, so
            // NoPowerToPrint beats NoCassette, which beats GeneralError. A clear bit 0x40 reports
            // the missing cassette, so byte 0 = 0x04 gives NoCassette, while 0x44 gives
            // GeneralError.
            var printError = Enums.PrintError.None;

            // XX 4 - general error
            if ((statusBuf[0] & 0x4) != 0)
            {
                printError = Enums.PrintError.GeneralError;
            }

            // 0 - no cassette
            if ((statusBuf[0] & 0x40) == 0)
            {
                printError = Enums.PrintError.NoCassette;
            }

            // 2 7 No Power to Print
            if ((statusBuf[2] & 0x80) != 0)
            {
                printError = Enums.PrintError.NoPowerToPrint;
            }

            var tapeWidth = ETapeWidth.Unknown;
            // An unknown width byte is only traced and leaves the width at Unknown rather than
            // throwing.
            switch (statusBuf[1])
            {
                // A zero byte maps to Unknown without a trace; only values above 0x06 reach the
                // traced default. For example, 0x03 gives tw25mm.
                case 0x00: tapeWidth = ETapeWidth.Unknown; break;
                case 0x01: tapeWidth = ETapeWidth.tw12mm; break;
                case 0x02: tapeWidth = ETapeWidth.tw19mm; break;
                case 0x03: tapeWidth = ETapeWidth.tw25mm; break;
                case 0x04: tapeWidth = ETapeWidth.tw38mm; break;
                case 0x05: tapeWidth = ETapeWidth.tw50mm; break;
                case 0x06: tapeWidth = ETapeWidth.tw9mm; break;
                default:
                    Trace.TraceWarning("PnpStatus.Parse(): unknown tape width byte '{0}'", statusBuf[1]);
                    break;
            }

            // 2 4 Battery Charging 
            // 2 5 Battery Charge Error 
            var batteryStatus = Enums.BatteryStatus.Idle;
            // ChargeError is tested second, so it overwrites Charging when bits 0x10 and 0x20 are
            // both set.
            if ((statusBuf[2] & 0x10) != 0)
            {
                batteryStatus = Enums.BatteryStatus.Charging;
            }
            if ((statusBuf[2] & 0x20) != 0)
            {
                batteryStatus = Enums.BatteryStatus.ChargeError;
            }

            // 2 0x0f if battery charging error, 1 - power error; 2 - no battery; 3 - no USB data
            var batteryErr = statusBuf[2] & 0x0f;
            var batteryError = Enums.BatteryError.None;
            // The low nibble is decoded only for ChargeError, and values other than 1, 2 and 3
            // leave None. For example, byte 2 = 0x22 gives ChargeError with NoBattery, while 0x12
            // gives Charging with no error.
            if (batteryStatus == Enums.BatteryStatus.ChargeError)
            {
                if (batteryErr == 1) batteryError = Enums.BatteryError.PowerError;
                if (batteryErr == 2) batteryError = Enums.BatteryError.NoBattery;
                if (batteryErr == 3) batteryError = Enums.BatteryError.NoUsbCurrent;
            }

            // 3 xx battery charge percent
            int batteryChargedpercentage = statusBuf[3];

            // The percentage is byte 3 as it stands, so any value from 0 to 255 can appear, with
            // no clamping to 100.
            return new PnpStatus(printError, batteryStatus, batteryError, tapeWidth, batteryChargedpercentage);
        }

        /// <summary>
        /// Set only by the constructor, so a PnpStatus never changes after Parse builds it.
        /// </summary>
        private readonly Enums.PrintError _printError;
        private readonly Enums.BatteryStatus _batteryStatus;
        private readonly Enums.BatteryError _batteryError;
        private readonly ETapeWidth _tapeWidth;
        private readonly int _batteryChargedPercentage;
    }
}
