/*
 * DymoImageCheckBox is a CheckBox drawn with the "DymoImageCheckBoxTemplate" control template.
 * That template comes from a button-template dictionary that is loaded once per class and shared.
 * Four ImageSource dependency properties supply the pictures for the checked and unchecked states,
 * with and without the mouse over the box. None has a default, so each is null until set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace DYMO.WPFCommon.Controls
{
	public class DymoImageCheckBox : CheckBox
	{
		const string STYLE_URI = "pack://application:,,,/DYMO.WPFCommon;component/ControlTemplates/ButtonControlTemplates.xaml";

		#region FIELDS

		public static readonly DependencyProperty CheckedImageProperty = DependencyProperty.Register("CheckedImage", typeof(ImageSource), typeof(DymoImageCheckBox));
		public static readonly DependencyProperty UncheckedImageProperty = DependencyProperty.Register("UncheckedImage", typeof(ImageSource), typeof(DymoImageCheckBox));

		public static readonly DependencyProperty CheckedMouseOverImageProperty = DependencyProperty.Register("CheckedMouseOverImage", typeof(ImageSource), typeof(DymoImageCheckBox));
		public static readonly DependencyProperty UncheckedMouseOverImageProperty = DependencyProperty.Register("UncheckedMouseOverImage", typeof(ImageSource), typeof(DymoImageCheckBox));

		/// <summary>
		/// Separate from DymoComboBox's field: each class caches its own dictionary, created the
		/// first time one of its instances is built.
		/// </summary>
		static ResourceDictionary _rd = null;

		#endregion

		public DymoImageCheckBox()
		{
			if (_rd == null)
			{
				_rd = new ResourceDictionary();
				_rd.Source = new Uri(STYLE_URI);
			}

			this.Resources.MergedDictionaries.Add(_rd);

			// The template must be found in the merged dictionary; if the key is missing, Template
			// becomes null and the box has no visuals.
			this.Template = this.Resources["DymoImageCheckBoxTemplate"] as ControlTemplate;
		}

		#region PROPERTIES

		public ImageSource CheckedImage
		{
			get { return (ImageSource)GetValue(CheckedImageProperty); }
			set { SetValue(CheckedImageProperty, value); }
		}

		public ImageSource UncheckedImage
		{
			get { return (ImageSource)GetValue(UncheckedImageProperty); }
			set { SetValue(UncheckedImageProperty, value); }
		}

		public ImageSource CheckedMouseOverImage
		{
			get { return (ImageSource)GetValue(CheckedMouseOverImageProperty); }
			set { SetValue(CheckedMouseOverImageProperty, value); }
		}

		public ImageSource UncheckedMouseOverImage
		{
			get { return (ImageSource)GetValue(UncheckedMouseOverImageProperty); }
			set { SetValue(UncheckedMouseOverImageProperty, value); }
		}

		#endregion
	}
}
