using System;

namespace DYMO.PrinterCommands {
    /// <summary>
    /// Reads the short that follows the response header.
    /// </summary>
    public class CutterCommandResult : ControlCommandResult<short> {
        public override void ParseResultBytes(byte[] rawBytes) {
            Result = BitConverter.ToInt16(rawBytes, HeaderSize);
        }
    }
}
