/*
 * Turns the one-byte WiFi scan reply, read at HeaderSize, into a WiFiScan.
 */
using System.Diagnostics;
using System.Text;

namespace DYMO.PrinterCommands
{
    public class CommandResultWiFiScan : ControlCommandResult<WiFiScan>
    {
        public override void ParseResultBytes(byte[] rawBytes)
        {
            var startOfResult = HeaderSize;
            Result = new WiFiScan();

            // Only exactly 0x01 means a scan is running; 0x00 and every other value read as false.
            Result.InProgress = rawBytes[startOfResult] == 0x01;
        }

        [Conditional("DEBUG")]
        private void DebugParseResult()
        {
            var sb = new StringBuilder();

            sb.AppendLine("======Parsed wifi scan======");
            sb.AppendLine($"Scan in progress: {Result.InProgress}");
            sb.AppendLine("============================");
            sb.AppendLine();
        }
    }
}
