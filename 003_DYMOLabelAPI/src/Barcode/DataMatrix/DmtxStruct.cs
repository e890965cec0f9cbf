namespace DYMO.LabelAPI.Barcode.DataMatrix
{
    /// <summary>
    /// A three-tuple of byte values.
    /// </summary>
    struct DmtxTriplet
    {
        byte[] _value;
        internal byte[] Value
        {
            // Allocated on first read, so a default instance still returns a three-byte array; a
            // copy made before that read gets a separate array.
            get { return _value ?? (_value = new byte[3]); }
        }
    }

    /// <summary>
    /// A four-tuple of byte values.
    /// </summary>
    struct DmtxQuadruplet
    {
        byte[] _value;
        internal byte[] Value
        {
            // Same lazy allocation as the triplet, with four bytes.
            get { return _value ?? (_value = new byte[4]); }
        }
    }

    /// <summary>
    /// A two-dimensional coordinate location.
    /// </summary>

    struct DmtxPixelLoc
    {
        /// <summary>
        /// Horizontal position, left-to-right
        /// </summary>
        internal int X { get; set; }

        /// <summary>
        /// Vertical position, bottom-to-top
        /// </summary>
        internal int Y { get; set; }
    }
}
