/*
 * Attached properties that position and close WPF Popup controls. CenterPopup places the popup
 * beside its placement target when the popup loads. CloseOnClick and CloseOnEsc hook mouse and key
 * events that set IsOpen to false. BottomRightCallback supplies a custom placement that lines the
 * popup up under the target's right edge. Every attached property here expects to be set on a
 * Popup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace DYMO.WPFCommon.AttachedProperties {
		public static class PopupProperties
		{
			/// <summary>
			/// Takes one of the strings Bottom, Top, Left or Right; any other value leaves the
			/// popup's offsets as they are.
			/// </summary>
			public static readonly DependencyProperty CenterPopupProperty
				= DependencyProperty.RegisterAttached("CenterPopup", typeof(string), typeof(PopupProperties),
					new PropertyMetadata(OnCenterPopupChanged));

			public static string GetCenterPopup(DependencyObject obj)
			{
				return (obj.GetValue(CenterPopupProperty)).ToString();
			}
			public static void SetCenterPopup(DependencyObject obj, string s)
			{
				obj.SetValue(CenterPopupProperty, s);
			}
			/// <summary>
			/// The offsets are worked out when the popup's Loaded event fires, not when this value
			/// changes. Setting the property on anything but a Popup makes the cast throw.
			/// </summary>
			private static void OnCenterPopupChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
			{
				((Popup) obj).Loaded += PopupProperties_Loaded;
			}
			/// <summary>
			/// Offsets are relative to the placement target and use the popup's own Width and
			/// Height, so those must be set explicitly for the centering arithmetic to produce
			/// numbers.
			/// </summary>
			static void PopupProperties_Loaded(object sender, RoutedEventArgs e)
			{
				Popup popup = sender as Popup;
				Control comboBox = popup.PlacementTarget as Control;
				string isCentered = popup.GetValue(CenterPopupProperty).ToString();
				
				if (popup == null || comboBox == null ) return;

                // Example for Bottom: a target 100 wide and 30 high with a popup 60 wide gives a
                // VerticalOffset of 30 and a HorizontalOffset of (100 - 60) / 2 = 20, centred
                // under the target.
                if (isCentered == "Bottom") {
				    popup.VerticalOffset = comboBox.ActualHeight;
				    popup.HorizontalOffset = ((comboBox.ActualWidth - popup.Width)/2);
                }
                else if (isCentered == "Top") {
                    // Top and Left use negative offsets equal to the popup's height or width, so
                    // the popup's far edge meets the target's edge.
                    popup.VerticalOffset = 0 - popup.Height;
                    popup.HorizontalOffset = ((comboBox.ActualWidth - popup.Width) / 2);
                }
                else if (isCentered == "Left") {
                    popup.VerticalOffset = ((comboBox.ActualHeight - popup.Height) / 2);
                    popup.HorizontalOffset = 0 - popup.Width;
                }
                else if (isCentered == "Right") {
                    popup.VerticalOffset = ((comboBox.ActualHeight - popup.Height) / 2);
                    popup.HorizontalOffset = comboBox.ActualWidth;
                }
            }

			/// <summary>
			/// Only a change to true hooks the handler, which closes the popup on any left mouse
			/// button release that reaches it.
			/// </summary>
			public static readonly DependencyProperty CloseOnClickProperty
				= DependencyProperty.RegisterAttached("CloseOnClick", typeof(bool), typeof(PopupProperties),
					new FrameworkPropertyMetadata(false, OnCloseOnClickChanged));

			public static bool GeCloseOnClick(DependencyObject obj)
			{
				return (bool)obj.GetValue(CloseOnClickProperty);
			}
			public static void SetCloseOnClick(DependencyObject obj, bool value)
			{
				obj.SetValue(CloseOnClickProperty, value);
			}
			private static void OnCloseOnClickChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
			{
				if ((bool)args.NewValue)
				{
					((Popup)obj).MouseLeftButtonUp += PopupProperties_MouseLeftButtonUp;
				}
			}

			static void PopupProperties_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
			{
				(sender as Popup).IsOpen = false;
			}

			public static readonly DependencyProperty CloseOnEscProperty
				= DependencyProperty.RegisterAttached("CloseOnEsc", typeof(bool), typeof(PopupProperties),
					new FrameworkPropertyMetadata(OnCloseOnEscChanged));

			public static bool GetCloseOnEsc(DependencyObject obj)
			{
				return (bool)obj.GetValue(CloseOnEscProperty);
			}
			public static void SetCloseOnEsc(DependencyObject obj, bool value)
			{
				obj.SetValue(CloseOnEscProperty, value);
			}
			/// <summary>
			/// Unlike the other properties here, a false value detaches the handler, and a target
			/// that is not a Popup raises an ArgumentException.
			/// </summary>
			private static void OnCloseOnEscChanged(DependencyObject obj,
				DependencyPropertyChangedEventArgs args)
			{
				Popup popup = obj as Popup;
				if (popup == null)
				{
					throw new ArgumentException("CloseOnEsc can only be set on type Popup");
				}
				if ((bool)args.NewValue)
				{
					popup.PreviewKeyUp += element_PreviewKeyUp;
				}
				else
				{
					popup.PreviewKeyUp -= element_PreviewKeyUp;
				}
			}
			/// <summary>
			/// Closes the popup when Escape is released; other keys pass through untouched.
			/// </summary>
			private static void element_PreviewKeyUp(object sender, KeyEventArgs e)
			{
				if (e.Key == Key.Escape)
				{
					Popup popup = sender as Popup;
					popup.IsOpen = false;
				}
			}
			/// <summary>
			/// A new delegate is created on each read. Assign it to a Popup's
			/// CustomPopupPlacementCallback with Placement set to Custom.
			/// </summary>
			public static CustomPopupPlacementCallback BottomRightCallback
			{
				get { return new CustomPopupPlacementCallback(GetPlacesBottomRight); }
			}

			/// <summary>
			/// Places the popup just below the target with their right edges lined up, along the
			/// horizontal primary axis. For example, a target 200 by 30 and a popup 150 wide give
			/// the point (50, 30).
			/// </summary>
			private static CustomPopupPlacement[] GetPlacesBottomRight(Size popupSize, Size targetSize, Point offset)
			{
				double popupMargin = targetSize.Width - popupSize.Width;

				Point pt = new Point(popupMargin, targetSize.Height);

				CustomPopupPlacement[] ttplaces = new CustomPopupPlacement[1]{
					new CustomPopupPlacement(pt,PopupPrimaryAxis.Horizontal)}; 
				
				return ttplaces;
			}
            
		
	}
}
