/*
 * Attached properties that snap an element's width or height up to the next multiple of a step.
 * Turning on IsAutoSizeWidth or IsAutoSizeHeight hooks SizeChanged. Each change of that dimension
 * rounds ActualWidth or ActualHeight up by the matching delta, 24 and 30 by default, and pins both
 * Min and Max to the result. PresetSize only stores a ComponentSize; nothing here changes layout
 * from it.
 */
using System.Windows;
using System.Windows.Controls;
using DYMO.WPFCommon.Controls;

namespace DYMO.WPFCommon.AttachedProperties
{
    /// <summary>
    /// AutoSizeProperties - a class that exposes attached properties
    /// to allow sizing controls easily.
    /// </summary>
    public class AutoSizeProperties
    {
        public enum ComponentSize
        {
            None,
            XSmall,
            Small,
            Medium,
            Large,
            Wide
        }

        /// <summary>
        /// Step used when snapping width; it is read from the element on every width change, so a
        /// new value takes effect at the next resize.
        /// </summary>
        public static readonly DependencyProperty AutoSizeWidthDeltaProperty =
            DependencyProperty.RegisterAttached("AutoSizeWidthDelta", typeof(double), typeof(AutoSizeProperties),
            new FrameworkPropertyMetadata((double)24));

        public static double GetAutoSizeWidthDelta(DependencyObject obj)
        {
            return (double)obj.GetValue(AutoSizeWidthDeltaProperty);
        }

        public static void SetAutoSizeWidthDelta(DependencyObject obj, double value)
        {
            obj.SetValue(AutoSizeWidthDeltaProperty, value);
        }

        /// <summary>
        /// Turning it off unhooks the handler but leaves the last pinned MinWidth and MaxWidth in
        /// place.
        /// </summary>
        public static readonly DependencyProperty IsAutoSizeWidthProperty =
            DependencyProperty.RegisterAttached("IsAutoSizeWidth", typeof(bool), typeof(AutoSizeProperties),
            new FrameworkPropertyMetadata(false, OnIsAutoSizeWidthChanged));

        public static bool GetIsAutoSizeWidth(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsAutoSizeWidthProperty);
        }

        public static void SetIsAutoSizeWidth(DependencyObject obj, bool value)
        {
            obj.SetValue(IsAutoSizeWidthProperty, value);
        }

        private static void OnIsAutoSizeWidthChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs args)
        {
            // The callback runs only when the value actually changes, so setting true twice does
            // not add the handler twice.
            FrameworkElement element = obj as FrameworkElement;
            if (GetIsAutoSizeWidth(obj))
                element.SizeChanged += fe_WidthSizeChanged;
            else
                element.SizeChanged -= fe_WidthSizeChanged;
        }

        static void fe_WidthSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Changes to height alone are ignored here; the height handler deals with them
            // separately.
            if (e.WidthChanged)
            {
                FrameworkElement element = sender as FrameworkElement;

                // the control doesn't seem to get its connectable property updated
                // unless we set its isenabled, which is the purpose of the second if
                if (element is DymoSimpleDropDownMenu && element.IsEnabled)
                {
                    element.IsEnabled = true;
                }

                // Min and Max get the same value so layout gives exactly this width; the
                // SizeChanged that follows reports a width that is already a multiple, so it
                // coerces to itself and the sizing settles.
                double width = CoerceWidth(element.ActualWidth,
                    GetAutoSizeWidthDelta(element));

                element.MinWidth = width;
                element.MaxWidth = width;
            }
        }

        /// <summary>
        /// Rounds up to a multiple of delta by repeated addition: width 50 with delta 24 goes 24,
        /// 48, 72 and returns 72; width 48 returns 48; width 0 returns 0. Delta must be positive,
        /// or a positive width never ends the loop.
        /// </summary>
        private static double CoerceWidth(double width, double delta)
        {
            double c = 0;
            while (c < width)
            {
                // we don't use a MIN() below because we don't want to add a small X,
                // due to sizechanged updates when the control actual width is small 
                // for very short texts (which are getting the second custom button)

                c += delta;
            }

            return c;
        }

        public static readonly DependencyProperty AutoSizeHeightDeltaProperty =
            DependencyProperty.RegisterAttached("AutoSizeHeightDelta", typeof(double), typeof(AutoSizeProperties),
            new FrameworkPropertyMetadata((double)30));

        public static double GetAutoSizeHeightDelta(DependencyObject obj)
        {
            return (double)obj.GetValue(AutoSizeHeightDeltaProperty);
        }

        public static void SetAutoSizeHeightDelta(DependencyObject obj, double value)
        {
            obj.SetValue(AutoSizeHeightDeltaProperty, value);
        }

        public static readonly DependencyProperty IsAutoSizeHeightProperty =
            DependencyProperty.RegisterAttached("IsAutoSizeHeight", typeof(bool), typeof(AutoSizeProperties),
            new FrameworkPropertyMetadata(false, OnIsAutoSizeHeightChanged));

        public static bool GetIsAutoSizeHeight(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsAutoSizeHeightProperty);
        }

        public static void SetIsAutoSizeHeight(DependencyObject obj, bool value)
        {
            obj.SetValue(IsAutoSizeHeightProperty, value);
        }

        private static void OnIsAutoSizeHeightChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs args)
        {
            FrameworkElement element = obj as FrameworkElement;
            if (GetIsAutoSizeHeight(obj))
                element.SizeChanged += fe_HeightSizeChanged;
            else
                element.SizeChanged -= fe_HeightSizeChanged;
        }

        static void fe_HeightSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                FrameworkElement element = sender as FrameworkElement;

                // Same pinning as for width: with ActualHeight 31 and the default delta 30,
                // CoerceHeight returns 60, and MinHeight and MaxHeight both become 60.
                double height = CoerceHeight(element.ActualHeight,
                    GetAutoSizeHeightDelta(element));

                element.MinHeight = height;
                element.MaxHeight = height;
            }
        }

        private static double CoerceHeight(double height, double delta)
        {
            double c = 0;
            while (c < height)
            {
                c += delta;
            }

            return c;
        }

        public static readonly DependencyProperty PresetSizeProperty =
            DependencyProperty.RegisterAttached("PresetSize", typeof(ComponentSize), typeof(AutoSizeProperties),
            new PropertyMetadata(ComponentSize.None));

        public static ComponentSize GetPresetSize(DependencyObject obj)
        {
            return (ComponentSize)obj.GetValue(PresetSizeProperty);
        }

        public static void SetPresetSize(DependencyObject obj, ComponentSize value)
        {
            obj.SetValue(PresetSizeProperty, value);
        }
    }
}
