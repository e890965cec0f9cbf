namespace DYMO.LabelAPI
{
    /// <summary>
    /// The carbon on the label.
    /// </summary>
    public enum ECarbonType
    {
        #region Members
        /// <summary> Black. </summary>
        Black,
        /// <summary> White. </summary>
        White
        #endregion
    }
}
