/*
 * Attached properties that hold extra brushes, a thickness and a flag, plus a RelativePoint that
 * follows another element's position. Setting RelativeElement works out where that element's
 * top-left corner lies in the attached element's coordinates and stores the result in
 * RelativePoint. The same calculation runs again whenever either element changes size. For a
 * LabelEditFrame that is not die-cut but shows a DieCutLabel, the point is shifted back by the
 * label's LabelOffset along the axis set by its paper orientation. BringIntoView scrolls an
 * element into view at the moment it is set to true.
 */
using System;
using System.Windows;
using System.Windows.Media;

using DYMO.CALROREX.Runtime;
using DYMO.Common;
using DYMO.WPFCommon.HelperClasses;
using DYMO.WPFCommon.Controls;
using Thickness = System.Windows.Thickness;

namespace DYMO.WPFCommon.AttachedProperties
{
	public static class MiscProperties
	{
		/// <summary>
		/// The three brush slots have no change callbacks; they only store a value, and nothing in
		/// this class reads them apart from their getters.
		/// </summary>
		public static readonly DependencyProperty AlternateBackgroundProperty
			= DependencyProperty.RegisterAttached("AlternateBackground", typeof(Brush), typeof(MiscProperties));
		public static readonly DependencyProperty AlternateBackground2Property
			= DependencyProperty.RegisterAttached("AlternateBackground2", typeof(Brush), typeof(MiscProperties));
		public static readonly DependencyProperty AlternateBackground3Property
			= DependencyProperty.RegisterAttached("AlternateBackground3", typeof(Brush), typeof(MiscProperties));

		public static Brush GetAlternateBackground(DependencyObject obj)
		{
			return (Brush)obj.GetValue(AlternateBackgroundProperty);
		}
		public static void SetAlternateBackground(DependencyObject obj, Brush value)
		{
			obj.SetValue(AlternateBackgroundProperty, value);
		}

		public static Brush GetAlternateBackground2(DependencyObject obj)
		{
			return (Brush)obj.GetValue(AlternateBackground2Property);
		}
		public static void SetAlternateBackground2(DependencyObject obj, Brush value)
		{
			obj.SetValue(AlternateBackground2Property, value);
		}
		public static Brush GetAlternateBackground3(DependencyObject obj)
		{
			return (Brush)obj.GetValue(AlternateBackground3Property);
		}
		public static void SetAlternateBackground3(DependencyObject obj, Brush value)
		{
			obj.SetValue(AlternateBackground3Property, value);
		}

		/// <summary>
		/// Registered without metadata, so an unset thickness reads as the default Thickness with
		/// all sides zero, and an unset AlternateBool reads as false.
		/// </summary>
		public static readonly DependencyProperty AlternateThicknessProperty
			= DependencyProperty.RegisterAttached("AlternateThickness", typeof(Thickness), typeof(MiscProperties));
		public static Thickness GetAlternateThickness(DependencyObject obj)
		{
			return (Thickness)obj.GetValue(AlternateThicknessProperty);
		}
		public static void SetAlternateThickness(DependencyObject obj, Thickness value)
		{
			obj.SetValue(AlternateThicknessProperty, value);
		}
		public static readonly DependencyProperty AlternateBoolProperty
			= DependencyProperty.RegisterAttached("AlternateBool", typeof(bool), typeof(MiscProperties));
		public static bool GetAlternateBool(DependencyObject obj)
		{
			return (bool)obj.GetValue(AlternateBoolProperty);
		}
		public static void SetAlternateBool(DependencyObject obj, bool value)
		{
			obj.SetValue(AlternateBoolProperty, value);
		}

		/// <summary>
		/// Written by the change and size handlers below, so while RelativeElement is attached any
		/// value set by hand is overwritten on the next resize.
		/// </summary>
		public static readonly DependencyProperty RelativePointProperty
			= DependencyProperty.RegisterAttached("RelativePoint", typeof(Point), typeof(MiscProperties));
		public static Point GetRelativePoint(DependencyObject obj)
		{
			return (Point)obj.GetValue(RelativePointProperty);
		}
		public static void SetRelativePoint(DependencyObject obj, Point value)
		{
			obj.SetValue(RelativePointProperty, value);
		}
		public static readonly DependencyProperty RelativeElementProperty
			= DependencyProperty.RegisterAttached("RelativeElement", typeof(FrameworkElement), typeof(MiscProperties), new FrameworkPropertyMetadata(OnRelativeElementChanged));
		public static FrameworkElement GetRelativeElement(DependencyObject obj)
		{
			return (FrameworkElement)obj.GetValue(RelativeElementProperty);
		}
		public static void SetRelativeElement(DependencyObject obj, FrameworkElement value)
		{
			obj.SetValue(RelativeElementProperty, value);
		}
		private static void OnRelativeElementChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			FrameworkElement e = obj as FrameworkElement;
			FrameworkElement relativeElement = args.NewValue as FrameworkElement;

			// Both the target and the new relative element must be framework elements; clearing
			// the value to null takes the else branch, which only hooks the target's own resize.
			if (e != null && relativeElement != null)
			{
				// The shifted case: a LabelEditFrame whose IsDieCut is false while its
				// CurrentLabel is a DieCutLabel.
				if (relativeElement != null && relativeElement is LabelEditFrame && !(relativeElement as LabelEditFrame).IsDieCut && (relativeElement as LabelEditFrame).CurrentLabel is DieCutLabel)
				{
                    // The offset is negated so the point moves back by the label's offset; for
                    // example, a LabelOffset of 12 gives -12.
                    double offset = ((relativeElement as LabelEditFrame).CurrentLabel.LabelOffset) * -1;

                    // Landscape shifts along x, giving (-12, 0) in that example; any other
                    // orientation shifts along y, giving (0, -12). TranslatePoint maps the point
                    // from the relative element's coordinates into e's.
                    if ((relativeElement as LabelEditFrame).CurrentLabel.PaperOrientation == PaperOrientation.Landscape)
                    {
                        SetRelativePoint(e, relativeElement.TranslatePoint(new Point(offset, 0), e));
                    }
                    else
                    {
                        SetRelativePoint(e, relativeElement.TranslatePoint(new Point(0, offset), e));
                    }
				}
				else
				{
                    // In every other case the stored point is simply the relative element's
                    // top-left corner as seen from e.
                    SetRelativePoint(e, relativeElement.TranslatePoint(new Point(0, 0), e));
				}
				// Resizing either element can move that corner relative to the other, so both
				// elements' SizeChanged events are watched.
				e.SizeChanged += control_SizeChanged;
				relativeElement.SizeChanged += element_SizeChanged;
				// element_SizeChanged finds its target through Tag. This replaces any earlier Tag
				// value, so only the latest element attached to this relative element is updated
				// when it resizes.
				relativeElement.Tag = e;

				// If the relative element sits inside a CanvasNavigationBar, zoom changes on that
				// bar also run bar_ZoomChanged.
				CanvasNavigationBar bar = VisualTreeHelpers.FindVisualParent<CanvasNavigationBar>(relativeElement);
				if (bar != null)
				{
					bar.ZoomChanged += bar_ZoomChanged;
					System.Windows.Controls.StackPanel panel = VisualTreeHelpers.FindVisualParent<System.Windows.Controls.StackPanel>(relativeElement, bar.ZoomTarget);
				}

			}
			else
			{
                e.SizeChanged += control_SizeChanged;
			}
		}

		/// <summary>
		/// Finds a DockPanel inside the bar, or failing that its Grid named mainGrid, and writes a
		/// render size 0.0001 wider than the current actual width, a change too small to see.
		/// </summary>
		static void bar_ZoomChanged(object sender, EventArgs e)
		{
			LabelEditFrame frame = VisualTreeHelpers.FindVisualChild<LabelEditFrame>(sender as CanvasNavigationBar);
			System.Windows.Controls.DockPanel panel = VisualTreeHelpers.FindVisualChild<System.Windows.Controls.DockPanel>(sender as CanvasNavigationBar);
			if (panel == null)
			{
				System.Windows.Controls.Grid grid = VisualTreeHelpers.FindVisualChild<System.Windows.Controls.Grid>(sender as CanvasNavigationBar, "mainGrid");
				grid.RenderSize = new Size(grid.ActualWidth + 0.0001, grid.ActualHeight);
			}
			else
			{
				panel.RenderSize = new Size(panel.ActualWidth + 0.0001, panel.ActualHeight);
			}
		}

		/// <summary>
		/// Runs when the relative element resizes and repeats the offset calculation from
		/// OnRelativeElementChanged for the element stored in its Tag.
		/// </summary>
		static void element_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			FrameworkElement relativeElement = sender as FrameworkElement;
			FrameworkElement targetElement = relativeElement.Tag as FrameworkElement;
			if (relativeElement != null && relativeElement is LabelEditFrame && !(relativeElement as LabelEditFrame).IsDieCut && (relativeElement as LabelEditFrame).CurrentLabel is DieCutLabel)
			{
                double offset = ((relativeElement as LabelEditFrame).CurrentLabel.LabelOffset) * -1;

                if ((relativeElement as LabelEditFrame).CurrentLabel.PaperOrientation == PaperOrientation.Landscape)
                {
                    SetRelativePoint(targetElement, relativeElement.TranslatePoint(new Point(offset, 0), targetElement));
                }
                else
                {
                    SetRelativePoint(targetElement, relativeElement.TranslatePoint(new Point(0, offset), targetElement));
                }
			}
			else
			{
                SetRelativePoint(targetElement, relativeElement.TranslatePoint(new Point(0, 0), targetElement));
			}
		}
		/// <summary>
		/// Runs when the attached element itself resizes. It reads RelativeElement back from that
		/// element and does nothing when the value is null.
		/// </summary>
		static void control_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			FrameworkElement element = sender as FrameworkElement;
			UIElement relativeElement = GetRelativeElement(element);
			if (relativeElement != null && relativeElement is LabelEditFrame && !(relativeElement as LabelEditFrame).IsDieCut && (relativeElement as LabelEditFrame).CurrentLabel is DieCutLabel)
			{
                double offset = ((relativeElement as LabelEditFrame).CurrentLabel.LabelOffset) * -1;

                if ((relativeElement as LabelEditFrame).CurrentLabel.PaperOrientation == PaperOrientation.Landscape)
                {
                    SetRelativePoint(element, relativeElement.TranslatePoint(new Point(offset, 0), element));
                }
                else
                {
                    SetRelativePoint(element, relativeElement.TranslatePoint(new Point(0, offset), element));
                }
			}
			else if (relativeElement != null)
			{
				SetRelativePoint(element, relativeElement.TranslatePoint(new Point(0, 0), element));
			}			
		}


		/// <summary>
		/// Defaults to false. WPF runs the callback only when the value actually changes, so the
		/// flag must return to false before another true scrolls again.
		/// </summary>
		public static readonly DependencyProperty BringIntoViewProperty
			= DependencyProperty.RegisterAttached("BringIntoView", typeof(bool), typeof(MiscProperties), new FrameworkPropertyMetadata(false, OnBringIntoViewChanged));
		public static bool GetBringIntoView(DependencyObject obj)
		{
			return (bool)obj.GetValue(BringIntoViewProperty);
		}
		public static void SetBringIntoView(DependencyObject obj, bool value)
		{
			obj.SetValue(BringIntoViewProperty, value);
		}
		private static void OnBringIntoViewChanged(DependencyObject obj,
			DependencyPropertyChangedEventArgs args)
		{
			FrameworkElement element = obj as FrameworkElement;
			if (element == null)
			{
				throw new Exception("BringIntoView cannot only be set on a framework element");
			}
			// Setting the flag to false has no effect; scrolling happens only at the moment the
			// value turns true.
			if ((bool)args.NewValue)
			{
				element.BringIntoView();
			}
		}

        
	}
}
