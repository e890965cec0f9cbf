/*
 * Stores a starting size on a Window as an attached System.Drawing.Size and applies it when the
 * window loads, raised to the window's minimums where needed. Setting the value, in code or in
 * XAML, hooks the window's Loaded and Unloaded events. On unload, the window's current size is
 * written back into the property.
 */
using System.Windows;

namespace DYMO.WPFCommon.AttachedProperties
{
    public static class InitialSizeSetter
    {
        public static readonly DependencyProperty InitialSizeProperty =
            DependencyProperty.RegisterAttached("InitialSize", typeof (System.Drawing.Size),
                                                typeof (InitialSizeSetter),
                                                new PropertyMetadata(
                                                    InitialSizeChanged)
                );

        public static void SetInitialSize(Window target, System.Drawing.Size value)
        {
            target.SetValue(InitialSizeProperty, value);
            target.Loaded += OnElementLoaded;
            target.Unloaded += OnElementUnLoaded;
        }

        private static void InitialSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // SetInitialSize writes the same value again, which raises no further change, so this
            // re-entry stops after one pass.
            SetInitialSize(d as Window, (System.Drawing.Size) e.NewValue);
        }

        private static void OnElementLoaded(object sender, RoutedEventArgs e)
        {
            var w = (Window) sender;
            var v = (System.Drawing.Size) w.GetValue(InitialSizeProperty);

            w.Height = v.Height;
            // Each side is only raised, never lowered: Size(300, 200) with MinHeight 250 gives
            // Height 250 and Width 300.
            if (w.Height<w.MinHeight) { w.Height = w.MinHeight;} 
            w.Width = v.Width;
            if (w.Width<w.MinWidth) { w.Width = w.MinWidth;}
        }

        private static void OnElementUnLoaded(object sender, RoutedEventArgs e)
        {
            var w = (Window) sender;
            var v = (System.Drawing.Size) w.GetValue(InitialSizeProperty);

            //We are saving the new size if any changes have been made by the user.
            v.Width = (int) w.Width;
            // The int casts truncate fractional sizes, so 412.7 is stored as 412.
            v.Height = (int) w.Height;
            w.SetValue(InitialSizeProperty, v);
        }
    }
}
