/*
 * Localized-text markup extension that lower-cases its string. ProvideValue returns a nested
 * extension or a string unchanged and rejects any other type. FormatText lower-cases using the
 * forced or default culture. HandleNewValue re-reads the resource and pushes it through the base
 * FormatOutput.
 */
namespace DYMO.AddressFixer.LocalizationSupport
{
    #region Using Directives

    using System;
    using RootLibrary.WPF.Localization;
    using System.Windows.Markup;

    #endregion //Using Directives

    [MarkupExtensionReturnType(typeof(string))]
    public class LocTextLower : LocText
    {
        #region Ctors

        public LocTextLower() { }
        public LocTextLower(string key) : base(key) { }

        #endregion //Ctors

        /// <summary>
        /// Convert text to lower
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        protected override string FormatText(string target)
        {
            // Casing follows the culture, so under Turkish, for example, "I" becomes a dotless "ı"
            // rather than "i".
            return target.ToLower(GetForcedCultureOrDefault());
        }

        /// <summary>
        /// Returns the localized string
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // do nothing if found ResourceKey is null
            var foundResourceKey = base.ProvideValue(serviceProvider);

            if (null == foundResourceKey) { return null; }

            const string cMsg = "ResourceKey '{0}' returns '{1}' which is not type of System.String";
            if (foundResourceKey is LocalizeExtension) { return foundResourceKey; }
            // The string is returned as the base produced it, without being passed through
            // FormatOutput here.
            if (foundResourceKey.GetType().Equals(typeof(string))) { return foundResourceKey; }

            throw new NotSupportedException(string.Format(cMsg, Key, foundResourceKey.GetType().FullName));
        }

        protected override void HandleNewValue()
        {
            var resourceString = LocalizeDictionary.Instance.GetLocizedObject<object>(Assembly,
                Dict, Key, GetForcedCultureOrDefault());

            SetNewValue(FormatOutput(resourceString));
        }
    }
}
