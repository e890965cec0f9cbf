using System;
using System.Globalization;

namespace DYMO.WPFCommon.Localization
{
	/// <summary>
	/// The culture the library's localized texts are shown in; LocText bindings follow it.
	/// </summary>
	public class LocalizeDictionary
	{
		private static readonly LocalizeDictionary _instance = new LocalizeDictionary();
		private CultureInfo _culture = CultureInfo.CurrentUICulture;

		public static LocalizeDictionary Instance
		{
			get { return _instance; }
		}

		public event EventHandler CultureChanged;

		public CultureInfo Culture
		{
			get { return _culture; }
			set
			{
				_culture = value ?? CultureInfo.CurrentUICulture;
				if (CultureChanged != null)
					CultureChanged(this, EventArgs.Empty);
			}
		}
	}
}
