namespace DYMO.LabelAPI
{
    /// <summary>
    /// The option that indicates how the label should be cut
    /// </summary>
    public enum ECutOption
    {
        #region Members
        /// <summary> Cut the label </summary>
        coCut = '0',

        /// <summary> Perform a chain marks cut </summary>
        coChainMarks = '1',

        /// <summary> Do not perform a cut </summary>
        coDoNothing = '2'
        #endregion
    }
}
