/*
 * Markup extension that resolves a localized resource to a WPF Brush. ProvideValue lets the base
 * LocalizeExtension find the resource, returns a nested extension unchanged and turns a string
 * into a brush through FormatOutput. HandleNewValue re-reads the resource for the forced or
 * default culture and pushes a newly converted brush through SetNewValue.
 */
namespace DYMO.AddressFixer.LocalizationSupport
{
    #region Using Directives

    using System;
    using RootLibrary.WPF.Localization;
    using System.Windows.Markup;
    using System.Windows.Media;

    #endregion //Using Directives

    [MarkupExtensionReturnType(typeof(Brush))]
    public class LocBrush : LocalizeExtension
    {
        #region Ctors

        public LocBrush() { }
        public LocBrush(string key) : base(key) { }

        #endregion //Ctors

        /// <summary>
        /// Returns the Brush
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // do nothing if found ResourceKey is null
            var foundResourceKey = base.ProvideValue(serviceProvider);

            if (null == foundResourceKey) { return null; }

            const string cMsg = "ResourceKey '{0}' returns '{1}' which is not type of System.Drawing.Bitmap";
            // A result that is itself an extension is passed back unchanged instead of being
            // converted.
            if (foundResourceKey is LocalizeExtension) { return foundResourceKey; }
            if (foundResourceKey.GetType().Equals(typeof (string))) { return FormatOutput(foundResourceKey); }

            // Any other result type, including an already built Brush, is rejected with
            // NotSupportedException.
            throw new NotSupportedException(string.Format(cMsg, Key, foundResourceKey.GetType().FullName));
        }

        /// <summary>
        /// Returns the brush
        /// </summary>
        protected override void HandleNewValue()
        {
            var foundObject = LocalizeDictionary.Instance.GetLocizedObject<object>(Assembly, Dict,
                Key, GetForcedCultureOrDefault());

            // The result is cast to string, so a non-string resource throws InvalidCastException;
            // text such as "#FF0000" or "Red" becomes a SolidColorBrush.
            SetNewValue(new BrushConverter().ConvertFromString((string)foundObject));
        }

        protected override object FormatOutput(object input)
        {
            return new BrushConverter().ConvertFromString((string)input);
        }
    }
}
