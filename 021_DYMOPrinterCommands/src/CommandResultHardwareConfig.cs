using System.Diagnostics;
using System.Text;

namespace DYMO.PrinterCommands
{
    /// <summary>
    /// Command result for hardware config.
    /// </summary>
    public class CommandResultHardwareConfig : ControlCommandResult<WiFiHardwareConfiguration>
    {
        /// <summary>
        /// Parses result bytes.
        /// </summary>
        /// <param name="rawBytes">Bytes to parse.</param>
        public override void ParseResultBytes(byte[] rawBytes)
        {
            int index = HeaderSize;
            Result = new WiFiHardwareConfiguration();
            // Removes every zero character, not only trailing padding.
            Result.USBSerialNumber = Encoding.UTF8.GetString(rawBytes, index, 14).Replace("\0", string.Empty);
            index += 14;
            Result.HardwareVersion = Encoding.UTF8.GetString(rawBytes, index, 14).Replace("\0", string.Empty);
            index += 14;
            // The MAC address starts at header plus 28.
            Result.WiredMacAddress = CommandUtils.GetPhysicalAddress(rawBytes, index);
        }
        /// <summary>
        /// Print all of the hardware config data in a string.
        /// </summary>
        [Conditional("DEBUG")]
		private void DebugParseResult()
		{
		    var sb = new StringBuilder();
		    sb.AppendLine("======Parsed wifi hardware config======");

		    sb.AppendLine("USB serial number: " + Result.USBSerialNumber);
		    sb.AppendLine("Hardware version: " + Result.HardwareVersion);
		    sb.AppendLine(string.Format("Wired MAC address: {0}", Result.WiredMacAddress));
		    sb.AppendLine("======================================");
		    sb.AppendLine();
		}
    }
}
