namespace DYMO.LabelAPI.Helpers
{
    using DYMO.CrossPlatform.Services.Interfaces;
    using System.Linq;
    using DYMO.CrossPlatform.Common.Interfaces;

    // This is our production font service.  The only needed functionality from this service is text fitting
    // right now.
    internal class DefaultFontService : IFontService
    {
        /// <summary>
        /// Checks the fit at the first span's font size, so the text needs at least one span or
        /// First throws. The adjusted size is thrown away.
        /// </summary>
        public bool DoesTextFit(DYMOFormattedText text, DYMOSize boundsPts)
        {
            float adjustedFontSize;
            var doesFit = text.DoesTextFit(boundsPts, text.AllTextSpans.First().FontInformation.FontSize, out adjustedFontSize);
            return doesFit;
        }
    }
}
