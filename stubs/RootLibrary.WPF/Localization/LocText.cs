// Stand-in for RootLibrary.WPF.Localization.LocText (RootLibrary.WPF, not served by any registry):
// the string form of LocalizeExtension, with FormatText as the hook for derived extensions.
namespace RootLibrary.WPF.Localization
{
    using System;
    using System.Windows.Markup;

    [MarkupExtensionReturnType(typeof(string))]
    public class LocText : LocalizeExtension
    {
        public LocText() { }
        public LocText(string key) : base(key) { }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var value = base.ProvideValue(serviceProvider);
            return value is string ? FormatOutput(value) : value;
        }

        protected virtual string FormatText(string target)
        {
            return target;
        }

        protected override object FormatOutput(object input)
        {
            return input == null ? null : FormatText(input.ToString());
        }
    }
}
