/*
 * Lets any UIElement toggle the nearest enclosing Expander when it is left-clicked, enabled by
 * setting the attached ExpandOnClick flag to true. The change callback wires or unwires the mouse
 * handler, and the handler looks up the Expander at click time and flips IsExpanded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.AttachedProperties
{
    public static class ExpandOnClick
    {
        public static readonly DependencyProperty ExpandOnClickProperty =
            DependencyProperty.RegisterAttached("ExpandOnClick",
                typeof (bool), typeof (ExpandOnClick),
                new FrameworkPropertyMetadata(false,
                    OnExpandOnClickChanged));

        public static bool GetExpandOnClick(DependencyObject obj)
        {
            return (bool) obj.GetValue(ExpandOnClickProperty);
        }

        public static void SetExpandOnClick(DependencyObject obj, bool value)
        {
            obj.SetValue(ExpandOnClickProperty, value);
        }

        private static void OnExpandOnClickChanged(
            DependencyObject obj,
            DependencyPropertyChangedEventArgs args)
        {
            // Targets that are not UIElements are ignored without error.
            if (obj is UIElement)
            {
                var element = obj as UIElement;
                // Removing first means setting true twice still leaves exactly one handler, and
                // setting false leaves none.
                element.MouseLeftButtonDown -= ExpandOnClick_MouseLeftButtonDown;
                if ((bool) args.NewValue)
                    element.MouseLeftButtonDown += ExpandOnClick_MouseLeftButtonDown;
            }
        }

        private static void ExpandOnClick_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The Expander is found from the clicked element each time, so a null result just
            // means nothing happens.
            var expander = VisualTreeHelpers.FindVisualParent<Expander>(sender as DependencyObject);
            if (expander != null)
            {
                // The event is not marked handled, so it keeps routing after the toggle.
                expander.IsExpanded = !expander.IsExpanded;
            }
        }
    }
}
