/*
 * Each attached command hooks its element event when it is first set. The hooked lambda reads the
 * property again on every event, so a later command takes effect without a new subscription. Every
 * command runs with the element itself as parameter, and only when CanExecute agrees.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace DYMO.WPFCommon.AttachedProperties
{
    /// <summary>
    /// Turns the Loaded, TextChanged, GotFocus and LostFocus events of an element into ICommand
    /// calls with the element as parameter, as the barcode data templates hand their map edit
    /// boxes to the barcode strategies.
    /// </summary>
    public static class ElementEventToCommand
    {
        /// <summary>
        /// Default null; the callback fires only when a command value changes.
        /// </summary>
        public static readonly DependencyProperty LoadedCommandProperty =
            DependencyProperty.RegisterAttached("LoadedCommand", typeof(ICommand), typeof(ElementEventToCommand), new PropertyMetadata(OnCommandChanged));
        public static readonly DependencyProperty TextChangedCommandProperty =
            DependencyProperty.RegisterAttached("TextChangedCommand", typeof(ICommand), typeof(ElementEventToCommand), new PropertyMetadata(OnCommandChanged));
        public static readonly DependencyProperty GotFocusCommandProperty =
            DependencyProperty.RegisterAttached("GotFocusCommand", typeof(ICommand), typeof(ElementEventToCommand), new PropertyMetadata(OnCommandChanged));
        public static readonly DependencyProperty LostFocusCommandProperty =
            DependencyProperty.RegisterAttached("LostFocusCommand", typeof(ICommand), typeof(ElementEventToCommand), new PropertyMetadata(OnCommandChanged));

        public static void SetLoadedCommand(DependencyObject target, ICommand value) { target.SetValue(LoadedCommandProperty, value); }
        public static ICommand GetLoadedCommand(DependencyObject target) { return (ICommand)target.GetValue(LoadedCommandProperty); }
        public static void SetTextChangedCommand(DependencyObject target, ICommand value) { target.SetValue(TextChangedCommandProperty, value); }
        public static ICommand GetTextChangedCommand(DependencyObject target) { return (ICommand)target.GetValue(TextChangedCommandProperty); }
        public static void SetGotFocusCommand(DependencyObject target, ICommand value) { target.SetValue(GotFocusCommandProperty, value); }
        public static ICommand GetGotFocusCommand(DependencyObject target) { return (ICommand)target.GetValue(GotFocusCommandProperty); }
        public static void SetLostFocusCommand(DependencyObject target, ICommand value) { target.SetValue(LostFocusCommandProperty, value); }
        public static ICommand GetLostFocusCommand(DependencyObject target) { return (ICommand)target.GetValue(LostFocusCommandProperty); }

        /// <summary>The event is hooked once, when its command is first set.</summary>
        private static void OnCommandChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FrameworkElement element = obj as FrameworkElement;
            // Only a FrameworkElement is hooked, since Loaded belongs to it. A non-null old value
            // means the first set already subscribed, and a second subscription would run the
            // command twice per event.
            if (element == null || args.OldValue != null)
                return;
            // A later null command leaves the event hooked, and Run then does nothing. The last
            // branch catches TextChangedCommand; an element that is not a TextBoxBase has no
            // TextChanged, so nothing is hooked.
            if (args.Property == LoadedCommandProperty)
                element.Loaded += (s, e) => Run(GetLoadedCommand(element), element);
            else if (args.Property == GotFocusCommandProperty)
                element.GotFocus += (s, e) => Run(GetGotFocusCommand(element), element);
            else if (args.Property == LostFocusCommandProperty)
                element.LostFocus += (s, e) => Run(GetLostFocusCommand(element), element);
            else if (element is TextBoxBase)
                ((TextBoxBase)element).TextChanged += (s, e) => Run(GetTextChangedCommand(element), element);
        }

        private static void Run(ICommand command, object parameter)
        {
            // A null check is needed because the property may have been cleared after the event
            // was hooked.
            if (command != null && command.CanExecute(parameter))
                command.Execute(parameter);
        }
    }
}
