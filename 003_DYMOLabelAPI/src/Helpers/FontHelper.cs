/*
 * Sends text-fit checks to an IFontService that is resolved once from the ServiceLocator in the
 * static constructor. If that resolution throws, it falls back to DefaultFontService, which tests
 * the text at the font size of its first span.
 */
namespace DYMO.LabelAPI.Helpers
{
    using System;
    using DYMO.LabelAPI.Interfaces;
    using DYMO.CrossPlatform.Services.Interfaces;
    using DYMO.CrossPlatform.Common.ServiceLocator;

    internal static class FontHelper
    {
        static readonly Lazy<IFontService> _fontService;

        static FontHelper()
        {
            try
            {
                _fontService = ServiceLocator.Instance.CreateServiceFromInterface<IFontService>();
            }
            catch (Exception)
            {
                // The Lazy wrapper delays creating the fallback service until the first
                // DoesTextFit call.
                _fontService = new Lazy<IFontService>(() => new DefaultFontService());
            }
        }

        internal static bool DoesTextFit(DYMOFormattedText text, DYMOSize boundsPts)
        {
            return _fontService.Value.DoesTextFit(text, boundsPts);
        }
    }
}
