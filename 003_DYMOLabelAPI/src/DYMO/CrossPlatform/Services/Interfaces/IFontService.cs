namespace DYMO.CrossPlatform.Services.Interfaces
{
    using DYMO.CrossPlatform.Common.Interfaces;
    using DYMO.LabelAPI;

    /// <summary>
    /// Service that checks whether text fits.
    /// </summary>
    public interface IFontService : IDYMOService
    {
        /// <summary>
        /// Checks whether the formatted text fits within the given bounds.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="boundsPts">The bounds pts.</param>
        /// <returns>bool.</returns>
        bool DoesTextFit(DYMOFormattedText text, DYMOSize boundsPts);
    }
}
