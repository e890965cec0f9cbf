/*
 * Holds four resource managers over localization tables embedded in this assembly, covering
 * materials, English names, SKUs and translated SKUs. The static constructor creates all four
 * once, on first use of the class.
 */
using System.Reflection;
using System.Resources;

namespace DYMO.LabelAPI
{
    internal static class LabelInfoResourceHelper
    {

        public static readonly ResourceManager MaterialsLoc;
        public static readonly ResourceManager EnglishNameLoc;
        public static readonly ResourceManager SkusLoc;
        public static readonly ResourceManager TranslatedSkusLoc;

        /// <summary>
        /// ResourceManager resolves its base name only at lookup time, so a wrong name fails on the
        /// first string request, not here.
        /// </summary>
        static LabelInfoResourceHelper()
        {
            var assembly = typeof(LabelInfoResourceHelper).GetTypeInfo().Assembly;

            MaterialsLoc = new ResourceManager(
                    "DYMO.LabelAPI.Resources.Localization.MaterialsLoc",
                    assembly);

            EnglishNameLoc = new ResourceManager(
                    "DYMO.LabelAPI.Resources.Localization.EnglishNameLoc",
                    assembly);

            SkusLoc = new ResourceManager(
                    "DYMO.LabelAPI.Resources.Localization.SKUsLoc",
                    assembly);

            TranslatedSkusLoc = new ResourceManager(
                    "DYMO.LabelAPI.Resources.Localization.TranslatedSKUsLoc",
                    assembly);
        }

    }
}
