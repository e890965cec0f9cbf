namespace DYMO.PrinterCommands {
    /// <summary>
    /// Constants used for control command construction
    /// </summary>
    public static class ControlCommandConstants {
        // <ESC>W<len><control><object code><payload>

        /// <summary>
        /// Control command packet header size (constant).
        /// </summary>
        public const int HeaderSize = 6; // <ESC>W<len><control><object code>

        /// <summary>
        /// Control command packet length offset.
        /// </summary>
        public const int LengthOffset = 2; // <len>

        /// <summary>
        /// Control command packet length size.
        /// </summary>
        public const int LengthSize = 1; // <len>

        /// <summary>
        /// Control command packet control offset.
        /// </summary>
        public const int ControlOffset = 3; // <control>

        /// <summary>
        /// Control command packet control size.
        /// </summary>
        public const int ControlSize = 1; // <control>

        /// <summary>
        /// Control command 'read' request control value.
        /// Sent internally.
        /// </summary>
        public const byte ControlRead = 0;

        /// <summary>
        /// Control command 'write' request control value.
        /// </summary>
        public const byte ControlWrite = 1;

        /// <summary>
        /// Control command response control value.
        /// Ignored by this implementation.
        /// </summary>
        public const byte ControlResponse = 2;

        /// <summary>
        /// Control command packet Object ID offset.
        /// </summary>
        public const int ObjectIdOffset = 4; // <object code>

        /// <summary>
        /// Control command packet Object ID size.
        /// </summary>
        public const int ObjectIdSize = 2; // <object code>

        /// <summary>
        /// Control command packet payload offset.
        /// </summary>
        public const int PayloadOffset = 6;

        // commands fixed packet header <ESC>W
        public static readonly byte[] HeaderBytes = {0x1B, 0x57, 0x06, 0x00, 0x00, 0x00}; // <ESC>W<len><control><object code>
    }
}
