using System;
using System.Resources;
using System.Windows;
using System.Windows.Markup;

namespace DYMO.WPFCommon.Localization
{
	/// <summary>
	/// A localized text: the string of Key in a resource class (ResourceManager) in the culture of
	/// LocalizeDictionary. Set on a property it follows later culture changes.
	/// </summary>
	[MarkupExtensionReturnType(typeof(string))]
	public class LocText : MarkupExtension
	{
		public LocText() { }

		public LocText(string key) { Key = key; }

		public string Key { get; set; }

		public ResourceManager ResourceManager { get; set; }

		public string Text
		{
			get
			{
				string text = ResourceManager == null ? null : ResourceManager.GetString(Key, LocalizeDictionary.Instance.Culture);
				return text ?? Key;
			}
		}

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return Text;
		}

		/// <summary>
		/// Sets the text on property of target now and again whenever the culture changes.
		/// </summary>
		public void SetBinding(DependencyObject target, DependencyProperty property)
		{
			WeakReference targetReference = new WeakReference(target);
			EventHandler update = null;
			update = (s, e) =>
			{
				DependencyObject t = targetReference.Target as DependencyObject;
				if (t == null)
					LocalizeDictionary.Instance.CultureChanged -= update;
				else
					t.SetValue(property, Text);
			};
			target.SetValue(property, Text);
			LocalizeDictionary.Instance.CultureChanged += update;
		}
	}
}
