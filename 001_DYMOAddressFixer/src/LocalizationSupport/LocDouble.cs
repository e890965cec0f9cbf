/*
 * Markup extension that resolves a localized resource to a double. ProvideValue returns a nested
 * extension unchanged, parses string results through FormatOutput and rejects other types.
 * HandleNewValue re-reads the resource for the current culture and pushes the parsed number
 * through SetNewValue.
 */
namespace DYMO.AddressFixer.LocalizationSupport
{
    #region Using Directives

    using System;
    using RootLibrary.WPF.Localization;
    using System.Globalization;
    using System.Windows.Markup;

    #endregion

    [MarkupExtensionReturnType(typeof (double))]
    public class LocDouble : LocalizeExtension
    {
        #region Ctors

        public LocDouble() { }
        public LocDouble(string key) : base(key) { }

        #endregion //Ctors

        /// <summary>
        /// Returns the double
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // do nothing if found ResourceKey is null
            var foundResourceKey = base.ProvideValue(serviceProvider);

            if (null == foundResourceKey)
            {
                return null;
            }

            if (foundResourceKey is LocalizeExtension) { return foundResourceKey; }
            if (foundResourceKey.GetType().Equals(typeof (string))) { return FormatOutput(foundResourceKey); }

            string message = string.Format("ResourceKey '{0}' returns '{1}' which is not type of double", Key, foundResourceKey.GetType().FullName);
            throw new NotSupportedException(message);
        }
        protected override object FormatOutput(object input)
        {
            // Parsing always uses en-US whatever the forced culture, so resource text must use '.'
            // as the decimal mark: "1.5" gives 1.5, while "1,5" gives 15 because the comma is read
            // as a thousands separator.
            var culture = new CultureInfo("en-US");
            return double.Parse((string) input, culture);
        }

        protected override void HandleNewValue()
        {
            var res = LocalizeDictionary.Instance.GetLocizedObject<object>(Assembly, Dict, Key, GetForcedCultureOrDefault());
            // A null or non-string resource makes FormatOutput throw, since it casts to string
            // before parsing.
            SetNewValue(FormatOutput(res));
        }
    }
}
