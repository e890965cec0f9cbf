/*
 * Holds a format string and a list of arguments as dependency properties, so both can be set or
 * bound in XAML. Child elements written inside it in markup are added to Args.
 */
using System.Collections.Generic;
using System.Windows;
using System.Collections;

namespace DYMO.WPFCommon.AttachedProperties
{
	[System.Windows.Markup.ContentProperty("Args")]
	public class ParagraphTextFormat : DependencyObject
	{
		public static readonly DependencyProperty FormatProperty
		  = DependencyProperty.Register("Format", typeof(string), typeof(ParagraphTextFormat));
		public static readonly DependencyProperty ArgsProperty
		  = DependencyProperty.Register("Args", typeof(IList), typeof(ParagraphTextFormat));

		/// <summary>
		/// Each instance gets its own list, so markup children have a collection to go into and
		/// instances never share one.
		/// </summary>
		public ParagraphTextFormat()
		{
			this.Args = new List<object>();
		}
		public string Format
		{
			get { return (string)GetValue(FormatProperty); }
			set { SetValue(FormatProperty, value); }
		}
		public IList Args
		{
			get { return (IList)GetValue(ArgsProperty); }
			set { SetValue(ArgsProperty, value); }
		}
	}
}
