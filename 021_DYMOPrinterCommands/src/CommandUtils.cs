/*
 * Static helpers with no shared state. They write integers as little-endian byte arrays for
 * building requests, copy a six-byte MAC address out of a response buffer, test whether a
 * character is a hex digit, and map a product id to a printer model.
 */
using System;
using System.Net.NetworkInformation;
namespace DYMO.PrinterCommands
{
    /// <summary>
    /// Helper methods for getting values from commands.
    /// </summary>
    public class CommandUtils
    {
        /// <summary>
        /// Converts int to hex bytes.
        /// </summary>
        public static byte[] GetInt16Bytes(int value)
        {
            // Only the low two bytes of the int are kept, so higher bits are dropped; on a
            // little-endian host 500 (0x01F4) becomes {0xF4, 0x01}.
            byte[] returnValue = new byte[2];
            var bytes = BitConverter.GetBytes(value);
            returnValue[0] = BitConverter.IsLittleEndian ? bytes[0] : bytes[1];
            returnValue[1] = BitConverter.IsLittleEndian ? bytes[1] : bytes[0];
            return returnValue;
        }

        /// <summary>
        /// Converts int to hex bytes.
        /// </summary>
        public static byte[] GetInt32Bytes(int value)
        {
            // The result is always least significant byte first: on a big-endian host the order
            // from BitConverter is reversed, so 0x01020304 gives {0x04, 0x03, 0x02, 0x01} on
            // either kind of host.
            byte[] returnValue = new byte[4];
            var bytes = BitConverter.GetBytes(value);
            returnValue[0] = BitConverter.IsLittleEndian ? bytes[0] : bytes[3];
            returnValue[1] = BitConverter.IsLittleEndian ? bytes[1] : bytes[2];
            returnValue[2] = BitConverter.IsLittleEndian ? bytes[2] : bytes[1];
            returnValue[3] = BitConverter.IsLittleEndian ? bytes[3] : bytes[0];
            return returnValue;
        }

        /// <summary>
        /// Converts int to hex bytes.
        /// </summary>
        public static byte[] GetUInt32Bytes(uint value)
        {
            // Same byte order as GetInt32Bytes, but for an unsigned value, so values above
            // int.MaxValue keep their top bit.
            byte[] returnValue = new byte[4];
            var bytes = BitConverter.GetBytes(value);
            returnValue[0] = BitConverter.IsLittleEndian ? bytes[0] : bytes[3];
            returnValue[1] = BitConverter.IsLittleEndian ? bytes[1] : bytes[2];
            returnValue[2] = BitConverter.IsLittleEndian ? bytes[2] : bytes[1];
            returnValue[3] = BitConverter.IsLittleEndian ? bytes[3] : bytes[0];
            return returnValue;
        }

        /// <summary>
        /// Gets physical (MAC) address from command bytes.
        /// </summary>
        /// <param name="bytes">Command result bytes containing MAC address.</param>
        /// <param name="index">Starting index where we should look for MAC address.</param>
        /// <returns>Physical address (MAC addresss) from command bytes.</returns>
        public static PhysicalAddress GetPhysicalAddress(byte[] bytes, int index)
        {
            byte[] buffer = new byte[6];
            // Array.Copy throws if fewer than six bytes remain after index, so the caller must
            // pass a buffer that already holds the full MAC field.
            Array.Copy(bytes, index, buffer, 0, 6);
            return new PhysicalAddress(buffer);
        }

        public static bool IsHexChar(int c)
        {
            // Accepts only the digits 0 to 9 and the letters a to f in either case; a char
            // argument converts to its int code point.
            return (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');
        }

        internal static PrinterModel PidToModel(PID pid)
        {
            switch(pid)
            {
                case PID.LabelWriter550:
                    return PrinterModel.LabelWriter550;
                case PID.LabelWriter550Turbo:
                    return PrinterModel.LabelWriter550Turbo;
                case PID.LabelWriter5XL:
                    return PrinterModel.LabelWriter5XL;
                case PID.LabelWriter550TwinTurbo:
                    return PrinterModel.LabelWriter550TwinTurbo;
                case PID.LabelWriter550TwinPro:
                    return PrinterModel.LabelWriter550TwinPro;
                case PID.LabelWriter5XLPro:
                    return PrinterModel.LabelWriter5XLPro;
                case PID.LabelManager640:
                    return PrinterModel.LabelManager640;
                // Any PID not matched above, including new models, maps to PrinterModel.Unknown
                // instead of throwing.
                default:
                    return PrinterModel.Unknown;
            }
        }
    }
}
