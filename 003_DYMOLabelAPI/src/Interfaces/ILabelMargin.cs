namespace DYMO.LabelAPI.Interfaces
{
    /// <summary>
    /// Margins of a paper type, all in inches, so convert with the resolution's DPI before pixel
    /// use.
    /// </summary>
    public interface ILabelMargin
    {
        /// <summary>
        /// Header margin (in inches)
        /// </summary>
        float Header { get; }

        /// <summary>
        /// Footer margin (in inches)
        /// </summary>
        float Footer { get; }

        /// <summary>
        /// Leader margin (in inches)
        /// </summary>
        float Leader { get; }
    
        /// <summary>
        /// Trailer margin (in inches)
        /// </summary>
        float Trailer { get; }
    }
}
