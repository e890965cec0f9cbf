/*
 * Settings a control command reads: object code, lock need, whether reply length comes from the
 * reply itself, and request and reply payload sizes for each direction.
 */
namespace DYMO.PrinterCommands {
    public struct ControlCommandParameters {
        /// <summary>
        /// Control command ObjectID code.
        /// ObjectID is two-byte value.
        /// </summary>
        public int ObjectId { get; set; }

        public bool RequiresLock { get; set; }

        public bool AutoDetermineResponseLength { get; set; }

        public int ReadRequestPayloadLen { get; set; }
        public int ReadResponsePayloadLen { get; set; }

        public int WriteRequestPayloadLen { get; set; }
        public int WriteResponsePayloadLen { get; set; }
    }
}
