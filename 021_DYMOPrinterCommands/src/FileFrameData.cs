namespace DYMO.PrinterCommands
{
    /// <summary>
    /// File frame data.
    /// </summary>
    public class FileFrameData
    {
        /// <summary>
        /// Gets or sets extra frames count.
        /// </summary>
        public byte ExtraFramesCount { get; set; }

        /// <summary>
        /// Gets or sets current frame number.
        /// </summary>
        public byte CurrentFrameNumber { get; set; }

        /// <summary>
        /// Gets or sets file length.
        /// </summary>
        public ushort FileLength { get; set; }

        /// <summary>
        /// Gets or sets data.
        /// </summary>
        public byte[] Data { get; set; }
    }
}
