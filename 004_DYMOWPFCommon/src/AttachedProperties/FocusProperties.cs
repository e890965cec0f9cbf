using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DYMO.WPFCommon.AttachedProperties
{
	/// <summary>
	/// A set of attached properties used to share focus functionality with controls.
	/// </summary>
	public class FocusProperties
	{
		/// <summary>
		/// Attached dependency property used to indicate that a control's focus state.
		/// </summary>
		public static readonly DependencyProperty IsFocusedProperty =
			DependencyProperty.RegisterAttached(
				"IsFocused",
				typeof(bool),
				typeof(FocusProperties),
				new UIPropertyMetadata(false, OnIsFocusChanged));

		/// <summary>
		/// Gets the value of the IsFocusedProperty attached property for
		/// a given dependency object.
		/// </summary>
		/// <param name="obj">
		/// The object to which the attached property is
		/// attached.
		/// </param>
		/// <returns>
		/// The value of the Focus attached property.
		/// </returns>
		public static bool GetIsFocused(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsFocusedProperty);
		}

		/// <summary>
		/// Sets the attached IsFocusedProperty property value
		/// for a given dependency object.
		/// </summary>
		/// <param name="obj">The object to which to attach the property.</param>
		/// <param name="value">Value of the property.</param>
		public static void SetIsFocused(DependencyObject obj, bool value)
		{
			obj.SetValue(IsFocusedProperty, value);
		}

		/// <summary>
		/// Called when the IsFocusedProperty property changes.
		/// </summary>
		/// <param name="d">The target object.</param>
		/// <param name="e">The event arguments.</param>
		private static void OnIsFocusChanged(
			DependencyObject d,
			DependencyPropertyChangedEventArgs e)
		{
			// Targets that are not a UIElement are ignored without error.
			UIElement control = d as UIElement;

			// Only a change to true moves focus, and setting false does not take focus away.
			// Because the callback fires only on a change, the value must return to false before
			// another true will focus again.
			if ((control != null) && ((bool)e.NewValue == true))
			{
				control.Focus();
			}
		}

		/// <summary>
		/// Attached dependency property used which sets a focused
		/// element on a UI element once it has loaded.
		/// </summary>
		public static readonly DependencyProperty FocusOnLoadProperty =
			DependencyProperty.RegisterAttached(
				"FocusOnLoad", typeof(UIElement), typeof(FocusProperties),
				new FrameworkPropertyMetadata(OnFocusOnLoadChanged));

		/// <summary>
		/// Gets the value of the FocusOnLoadProperty attached property for
		/// a given dependency object.
		/// </summary>
		/// <param name="obj">
		/// The object to which the attached property is
		/// attached.
		/// </param>
		/// <returns>
		/// The value of the Focus attached property.
		/// </returns>
		public static UIElement GetFocusOnLoad(DependencyObject obj)
		{
			return (UIElement)obj.GetValue(FocusOnLoadProperty);
		}

		/// <summary>
		/// Sets the attached FocusOnLoadProperty property value
		/// for a given dependency object.
		/// </summary>
		/// <param name="obj">The object to which to attach the property.</param>
		/// <param name="value">Value of the property.</param>
		public static void SetFocusOnLoad(DependencyObject obj, UIElement value)
		{
			obj.SetValue(FocusOnLoadProperty, value);
		}

		/// <summary>
		/// Called when the FocusOnLoadProperty property changes on a DependencyObject.
		/// </summary>
		/// <param name="obj">The dependency object.</param>
		/// <param name="args">The dependency property change event arguments.</param>
		private static void OnFocusOnLoadChanged(
			DependencyObject obj,
			DependencyPropertyChangedEventArgs args)
		{
			FrameworkElement element = obj as FrameworkElement;

			// Unlike IsFocused, a wrong target type throws, so a misplaced attribute shows up as
			// soon as the property is set.
			if (element == null)
			{
				throw new ArgumentException(
					"FocusOnLoad can only be set on a FrameworkElement");
			}

			// Focus is applied on Loaded rather than here, because an element that is not yet
			// loaded cannot take focus. Setting the value back to null detaches the handler.
			if (args.NewValue != null)
			{
				element.Loaded += element_Loaded;
			}
			else
			{
				element.Loaded -= element_Loaded;
			}
		}

		/// <summary>
		/// Called when a dependency object (which is marked with the
		/// FocusedElement attached property) is loaded; sets the
		/// element specified as having focus when loaded.
		/// </summary>
		/// <param name="sender">The sender object.</param>
		/// <param name="e">The event arguments.</param>
		static void element_Loaded(object sender, RoutedEventArgs e)
		{
			FrameworkElement element = sender as FrameworkElement;
			// The target element is read when Loaded fires, not when the property was set, so the
			// latest value wins. Loaded can fire again when the element re-enters the tree, and
			// focus is set each time.
			UIElement focusedElement = FocusProperties.GetFocusOnLoad(element);

			focusedElement.Focus();
		}
	}
}
