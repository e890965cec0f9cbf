namespace DYMO.PrinterCommands
{
    /// <summary>
    /// Command result for file data.
    /// </summary>
    public class CommandResultFileData : ControlCommandResult<FileFrameData>
    {
        /// <summary>
        /// Parses result bytes.
        /// </summary>
        /// <param name="rawBytes">Bytes to parse.</param>
        public override void ParseResultBytes(byte[] rawBytes)
        {
            // The write response has no payload (WriteResponsePayloadLen is 0), so an empty object
            // is the result.
            Result = new FileFrameData();
        }
    }
}
