using System;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Arguments for a request fro mlayout manager to change its size
    /// </summary>
    public class LayoutManagerSizeChangeRequestArgs : EventArgs
    {
        #region Construction
        /// <summary>
        /// Initializes a new instance of this clas using the given rectangle
        /// </summary>
        /// <param name="rectNewSize">Rectangle describing new layout size</param>
        public LayoutManagerSizeChangeRequestArgs(DYMORect rectNewSize)
        {
            NewSize = rectNewSize;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the new layout size
        /// </summary>
        public DYMORect NewSize { get; private set; }
        #endregion
    }
}
