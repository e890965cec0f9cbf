/*
 * Keeps one entry of a DimensionSlider's Dimensions collection equal to the ActualWidth of the
 * element these attached properties are set on. Setting BindWidthToDimension copies the current
 * width once and subscribes to SizeChanged, each later width change copies it again, and clearing
 * the property unsubscribes. BindWidthToDimensionIndex picks the entry and is read at every
 * update, so set it before the slider for the first copy to use it.
 */
using System.Windows;
using DYMO.WPFCommon.Controls;

namespace DYMO.WPFCommon.AttachedProperties
{
    public static class DimensionSliderProperties
    {
        /// <summary>
        /// The change callback does the subscribing, so this property alone drives the binding.
        /// </summary>
        public static readonly DependencyProperty BindWidthToDimensionProperty =
            DependencyProperty.RegisterAttached("BindWidthToDimension", typeof (DimensionSlider),
                typeof (DimensionSliderProperties), new FrameworkPropertyMetadata(OnBindWidthToDimensionChanged));

        /// <summary>
        /// No metadata, so the index defaults to 0 and changing it pushes nothing until the next
        /// width change.
        /// </summary>
        public static readonly DependencyProperty BindWidthToDimensionIndexProperty =
            DependencyProperty.RegisterAttached("BindWidthToDimensionIndex", typeof (int),
                typeof (DimensionSliderProperties));

        public static DimensionSlider GetBindWidthToDimension(DependencyObject obj)
        {
            return (DimensionSlider) obj.GetValue(BindWidthToDimensionProperty);
        }

        public static void SetBindWidthToDimension(DependencyObject obj, DimensionSlider value)
        {
            obj.SetValue(BindWidthToDimensionProperty, value);
        }

        private static void OnBindWidthToDimensionChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs args)
        {
            var fe = obj as FrameworkElement;

            if (fe == null)
            {
                // Only a FrameworkElement has ActualWidth and SizeChanged, so any other target is
                // rejected at once.
                throw new System.ArgumentException(
                    "DimensionSliderProperties.BindWidthToDimension can only be set on a FrameworkElement");
            }

            if (args.NewValue != null)
            {
                // subscribe to the SizeChanged event
                var itemValueControl = args.NewValue as DimensionSlider;
                var bindWidthToDimensionIndex = GetBindWidthToDimensionIndex(fe);
                // An index at or past Count is skipped silently; for example, index 2 with two
                // dimensions leaves both untouched.
                if (itemValueControl.Dimensions.Count > bindWidthToDimensionIndex)
                {
                    // Copies the width at once so the slider is right before any resize happens.
                    itemValueControl.Dimensions[bindWidthToDimensionIndex].Value = fe.ActualWidth;
                }
                fe.SizeChanged += fe_SizeChanged;
            }
            else
            {
                // unsubscribe from the SizeChanged event
                fe.SizeChanged -= fe_SizeChanged;
            }
        }

        private static void fe_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Height-only resizes are ignored, since only the width is mirrored.
            if (!e.WidthChanged) return;
            var fe = sender as FrameworkElement;
            // The slider and index are read at event time, so the latest attached values are used.
            var itemValueControl = GetBindWidthToDimension(fe);
            var bindWidthToDimensionIndex = GetBindWidthToDimensionIndex(fe);
            if (itemValueControl.Dimensions.Count > bindWidthToDimensionIndex)
            {
                itemValueControl.Dimensions[bindWidthToDimensionIndex].Value = fe.ActualWidth;
            }
        }

        public static int GetBindWidthToDimensionIndex(DependencyObject obj)
        {
            return (int) obj.GetValue(BindWidthToDimensionIndexProperty);
        }

        public static void SetBindWidthToDimensionIndex(DependencyObject obj, int value)
        {
            obj.SetValue(BindWidthToDimensionIndexProperty, value);
        }
    }
}
