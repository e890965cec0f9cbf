namespace Pdf417EncoderLibrary
{
    /// <summary> Gets the value indicating the encoding choice for the PDF417 class.</summary>
    public enum EncodingControl
    {
        /// <summary>
        /// The encoder chooses the encoding mode.
        /// </summary>
        Auto,

        /// <summary>
        /// All data is encoded in byte mode.
        /// </summary>
        ByteOnly,

        /// <summary>
        /// Only text and byte modes are used.
        /// </summary>
        TextAndByte
    }
}
