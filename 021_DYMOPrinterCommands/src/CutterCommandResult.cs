using System;

namespace DYMO.PrinterCommands {
    /// <summary>
    /// Reads a short from offset 0, which is the start of the header, not the payload.
    /// </summary>
    public class CutterCommandResult : ControlCommandResult<short> {
        public override void ParseResultBytes(byte[] rawBytes) {
            Result = BitConverter.ToInt16(rawBytes, 0);
        }
    }
}
