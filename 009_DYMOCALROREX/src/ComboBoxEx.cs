/*
 * ComboBox subclass that only adds a bindable DataTemplate property, SelectionBoxItemTemplate2,
 * with no default value and no change handling.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace DYMO.CALROREX
{
	public class ComboBoxEx : ComboBox
	{
		public static DependencyProperty SelectionBoxItemTemplate2Property = DependencyProperty.Register(
			"SelectionBoxItemTemplate2", typeof (DataTemplate), typeof (ComboBoxEx));

		public DataTemplate SelectionBoxItemTemplate2
		{
			get { return (DataTemplate) GetValue(SelectionBoxItemTemplate2Property); }
			set { SetValue(SelectionBoxItemTemplate2Property, value); }
		}
	}
}
