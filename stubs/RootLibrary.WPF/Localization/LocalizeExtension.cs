// Stand-in for RootLibrary.WPF.Localization.LocalizeExtension (RootLibrary.WPF, not served by any registry):
// markup extension giving a resource value ("assembly:dict:key" or "key") and setting it again on culture changes.
namespace RootLibrary.WPF.Localization
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Markup;

    [MarkupExtensionReturnType(typeof(object))]
    public class LocalizeExtension : MarkupExtension, IWeakEventListener
    {
        private string _key;
        private WeakReference _targetObject;
        private DependencyProperty _targetProperty;

        public LocalizeExtension() { }
        public LocalizeExtension(string key) { Key = key; }

        public string Assembly { get; set; }
        public string Dict { get; set; }

        public string Key
        {
            get { return _key; }
            set
            {
                var parts = value.Split(':');
                _key = parts[parts.Length - 1];
                if (parts.Length > 1) Dict = parts[parts.Length - 2];
                if (parts.Length > 2) Assembly = parts[0];
            }
        }

        /// <summary>
        /// Returns the extension itself inside templates (no DependencyObject target yet), else the
        /// resource value, and follows culture changes of the target property.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var target = serviceProvider?.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            if (target != null && target.TargetObject != null && !(target.TargetObject is DependencyObject))
                return this;
            if (target?.TargetObject is DependencyObject && target.TargetProperty is DependencyProperty)
            {
                _targetObject = new WeakReference(target.TargetObject);
                _targetProperty = (DependencyProperty)target.TargetProperty;
                LocalizeDictionary.Instance.AddEventListener(this);
            }
            return LocalizeDictionary.Instance.GetLocizedObject<object>(Assembly, Dict, Key, GetForcedCultureOrDefault());
        }

        protected CultureInfo GetForcedCultureOrDefault()
        {
            return LocalizeDictionary.Instance.Culture;
        }

        protected virtual object FormatOutput(object input)
        {
            return input;
        }

        protected virtual void HandleNewValue()
        {
            SetNewValue(FormatOutput(LocalizeDictionary.Instance.GetLocizedObject<object>(Assembly, Dict, Key, GetForcedCultureOrDefault())));
        }

        protected void SetNewValue(object value)
        {
            var target = _targetObject?.Target as DependencyObject;
            if (target != null)
                target.SetValue(_targetProperty, value);
        }

        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType != typeof(LocalizeDictionary.WeakCultureChangedEventManager))
                return false;
            HandleNewValue();
            return true;
        }
    }
}
