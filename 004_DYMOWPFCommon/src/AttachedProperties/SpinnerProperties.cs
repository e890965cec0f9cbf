/*
 * Makes an element take keyboard focus when a spin routed event reaches it: setting
 * TakeFocusOnSpin to true adds the handler, setting it to false removes it, and the handler
 * focuses the element only while the property is still true.
 */
using System.Windows;
using System.Windows.Controls;
using DYMO.WPFCommon.Controls;

namespace DYMO.WPFCommon.AttachedProperties
{
	public static class SpinnerProperties
	{
		public static readonly DependencyProperty TakeFocusOnSpinProperty = DependencyProperty.RegisterAttached(
			"TakeFocusOnSpin", 
			typeof(bool), 
			typeof(SpinnerProperties),
			new FrameworkPropertyMetadata(false, TakeFocusOnSpinChanged));

		public static bool GetTakeFocusOnSpin(DependencyObject obj)
		{
			return (bool) obj.GetValue(TakeFocusOnSpinProperty);
		}

		public static void SetTakeFocusOnSpin(DependencyObject obj, bool value)
		{
			obj.SetValue(TakeFocusOnSpinProperty, value);
		}

		private static void TakeFocusOnSpinChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			UIElement uie = (UIElement) d;
			if ((bool) e.NewValue)
			{
				uie.AddHandler(SpinnerEvents.SpinEvent, new RoutedEventHandler(SpinHandler));
			}
			else
			{
				// A new delegate for the same static method compares equal to the one added, so
				// RemoveHandler removes the earlier registration.
				uie.RemoveHandler(SpinnerEvents.SpinEvent, new RoutedEventHandler(SpinHandler));
			}
		}

		private static void SpinHandler(object sender, RoutedEventArgs e)
		{
			UIElement element = (UIElement) sender;
			if (GetTakeFocusOnSpin(element))
			{
				element.Focus();
			}
		}
	}
}
