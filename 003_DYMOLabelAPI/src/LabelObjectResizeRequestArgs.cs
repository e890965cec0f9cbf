namespace DYMO.LabelAPI
{
    /// <summary>
    /// Arguments describing a size change request for a label object
    /// </summary>
    public class LabelObjectResizeRequestArgs
    {
        #region Construction
        /// <summary>
        /// Constructs a new instance fo this class using the given size
        /// </summary>
        /// <param name="requestedSize">Size that is being requested for resize</param>
        public LabelObjectResizeRequestArgs(DYMOSize requestedSize)
        {
            RequestedSize = requestedSize;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the size that was requested for label object resize
        /// </summary>
        public DYMOSize RequestedSize { get; private set; }
        #endregion
    }
}
