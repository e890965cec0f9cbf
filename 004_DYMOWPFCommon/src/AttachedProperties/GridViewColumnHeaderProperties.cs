/*
 * Provides attached properties for ListView column headers: star, absolute or automatic column
 * widths, whether the width calculation leaves room for the vertical scroll bar, and the
 * visibility of the header resize grippers. The Width and GripperVisibility properties inherit, so
 * a value set on an ancestor reaches each header, whose change callback waits until that header
 * has loaded before acting. For Width, each header hooks the parent ListView's size and unload
 * events and triggers a recalculation. The recalculation takes fixed, automatic and unset columns
 * out of the available width and shares the remainder among star columns by their weights.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.AttachedProperties
{
	public static class GridViewColumnHeaderProperties
	{
		/// <summary>
		/// The callback acts only on GridViewColumnHeader instances; any other element that
		/// receives the inherited value is ignored.
		/// </summary>
		public static readonly DependencyProperty WidthProperty = DependencyProperty.RegisterAttached(
			"Width",
			typeof(GridLength?),
			typeof(GridViewColumnHeaderProperties),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, OnWidthPropertyChangedCallback));

		public static GridLength? GetWidth(DependencyObject obj)
		{
			return (GridLength?)obj.GetValue(WidthProperty);
		}

		public static void SetWidth(DependencyObject obj, GridLength? value)
		{
			obj.SetValue(WidthProperty, value);
		}

		private static void OnWidthPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			GridViewColumnHeader gch = d as GridViewColumnHeader;
			if (gch == null)
			{
				return;
			}

			AttachedPropertiesHelper.SetupPropertyOnLoad(gch,
				element =>
				{
					GridViewColumnHeader lgch = (GridViewColumnHeader)element;
					ListView lv = lgch.FindVisualParent<ListView>();

					// Widths are recalculated only once every header under the ListView has
					// loaded, so a partial header set is never measured.
					if (IsAllColumnsLoaded(lv))
					{
						RecalcColumnWidths(lv);
					}

					// These handlers are static methods, so the ListView keeps no reference to the
					// header; they are removed when the ListView unloads.
					lv.SizeChanged += WidthProperty_LV_SizeChanged;
					lv.Unloaded += WidthProperty_LV_Unloaded;
				},
				element =>
				{
				});
		}

		public static readonly DependencyProperty WidthCalcTakesScrollBarIntoAccountProperty = DependencyProperty.RegisterAttached(
			"WidthCalcTakesScrollBarIntoAccount",
			typeof(bool),
			typeof(GridViewColumnHeaderProperties),
			new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

		public static bool GetWidthCalcTakesScrollBarIntoAccount(DependencyObject obj)
		{
			return (bool)obj.GetValue(WidthCalcTakesScrollBarIntoAccountProperty);
		}

		public static void SetWidthCalcTakesScrollBarIntoAccount(DependencyObject obj, bool value)
		{
			obj.SetValue(WidthCalcTakesScrollBarIntoAccountProperty, value);
		}

		private static void WidthProperty_LV_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			ListView lv = (ListView)sender;
			// Height-only size changes are ignored, because column widths depend only on width.
			if (e.WidthChanged && IsAllColumnsLoaded(lv))
			{
				RecalcColumnWidths(lv);
			}
		}

		private static void WidthProperty_LV_Unloaded(object sender, RoutedEventArgs e)
		{
			ListView lv = (ListView)sender;
			lv.SizeChanged -= WidthProperty_LV_SizeChanged;
			lv.Unloaded -= WidthProperty_LV_Unloaded;
		}

		private static bool IsAllColumnsLoaded(ListView lv)
		{
			return lv.FindVisualChildCollection<GridViewColumnHeader>().All(ch => ch.IsLoaded);
		}

		private static void RecalcColumnWidths(ListView lv)
		{
			// Substract margin area too.
			double columnHeaderMargin = 0;
			GridViewHeaderRowPresenter ghrp = lv.FindVisualChild<GridViewHeaderRowPresenter>();
			if (ghrp != null)
			{
				columnHeaderMargin = ghrp.Margin.Left + ghrp.Margin.Right;
			}

			// Determine scrollbar width
			double scrollBarWidth = 0;
			// The flag is read from the header row presenter, which receives the inherited value
			// from the ListView.
			if (GetWidthCalcTakesScrollBarIntoAccount(ghrp))
			{
				scrollBarWidth = GetVerticalScrollBarWidth(lv.FindVisualChild<System.Windows.Controls.Primitives.ScrollBar>("PART_VerticalScrollBar"));
			}

			// Actual width minus border etc
			double actualWidth = lv.ActualWidth - columnHeaderMargin - 4 - scrollBarWidth;
			double totalStars = 0;
			var stars = new System.Collections.Generic.List<GridViewColumnHeader>();
			// get all the data columns
			var columns = from GridViewColumnHeader ch in lv.FindVisualChildCollection<GridViewColumnHeader>()
						  where ch.Role == GridViewColumnHeaderRole.Normal
						  select ch;

			foreach (var ch in columns)
			{
				GridLength? columnWidth = GetWidth(ch);

				if (columnWidth == null)
				{
					// Specific width not set, use whatever the current width is
					ch.Column.Width = ch.Column.ActualWidth;
					actualWidth -= ch.Column.ActualWidth;
				}
				else if (columnWidth.Value.IsAbsolute)
				{
					// Specific width set so use that
					ch.Column.Width = columnWidth.Value.Value;
					actualWidth -= ch.Column.ActualWidth;
				}
				else if (columnWidth.Value.IsStar)
				{
					// Store info for after this first pass as we need to figure out what the actual widths are first
					totalStars += columnWidth.Value.Value;
					stars.Add(ch);
				}
				else if (columnWidth.Value.IsAuto)
				{
					// Use whatever the current width is
					actualWidth -= ch.Column.ActualWidth;
				}
			}

			if (totalStars != 0)
			{
				// All absolute and auto column widths have been subtracted from actualWidth, now do the star calcs
				double starSize = Math.Max(actualWidth, 0) / totalStars;

				foreach (var ch in stars)
				{
					GridLength? columnWidth = GetWidth(ch);
					// GetWidth is non-null here, because only headers with a star width were added
					// to the list.
					ch.Column.Width = Math.Max((starSize * columnWidth.Value.Value), 2);	// keep at least 2 pixels

					actualWidth -= ch.ActualWidth;
				}
			}
		}

		private static double GetVerticalScrollBarWidth(System.Windows.Controls.Primitives.ScrollBar sb)
		{
			double width = 0.0;

			if (sb != null)
			{
				width = sb.Width;
				// An unset (NaN) or zero width falls back to the system scroll bar width; an
				// explicit width includes the bar's horizontal margins.
				if (double.IsNaN(width) || width == 0.0)
				{
					width = SystemParameters.VerticalScrollBarWidth;
				}
				else
				{
					width += sb.Margin.Left + sb.Margin.Right;
				}
			}

			return width;
		}

		public static readonly DependencyProperty GripperVisibilityProperty = DependencyProperty.RegisterAttached(
			"GripperVisibility",
			typeof(Visibility),
			typeof(GridViewColumnHeaderProperties),
			new FrameworkPropertyMetadata(Visibility.Visible, FrameworkPropertyMetadataOptions.Inherits, OnGripperVisibilityPropertyChanged));

		public static Visibility GetGripperVisibility(DependencyObject obj)
		{
			return (Visibility)obj.GetValue(GripperVisibilityProperty);
		}

		public static void SetGripperVisibility(DependencyObject obj, Visibility value)
		{
			obj.SetValue(GripperVisibilityProperty, value);
		}

		private static void OnGripperVisibilityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			GridViewColumnHeader gch = d as GridViewColumnHeader;
			if (gch == null)
			{
				return;
			}

			AttachedPropertiesHelper.SetupPropertyOnLoad(gch,
				element =>
				{
					// Only thumbs named PART_HeaderGripper inside this header's visual tree are
					// changed, taking the new property value.
					foreach (var th in ((GridViewColumnHeader)element).FindVisualChildCollection<System.Windows.Controls.Primitives.Thumb>().Where(fe => fe.Name == "PART_HeaderGripper"))
					{
						th.Visibility = (Visibility)e.NewValue;
					}
				},
				element =>
				{
				});
		}
	}
}
