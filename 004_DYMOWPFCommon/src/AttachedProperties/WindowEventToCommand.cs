/*
 * Routes a Window's Closing, Loaded and Closed events to ICommand objects set as attached
 * properties, so a view model can react to them without code-behind. Setting one of these
 * properties on a Window makes its change callback subscribe a static handler to the matching
 * event. When the event fires, the handler reads the property's current value from that window and
 * executes it if it is not null. Targets that are not Windows store the value, but no event is
 * subscribed.
 */
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;

namespace DYMO.WPFCommon.AttachedProperties
{
    public static class WindowEventToCommand
    {
        /// <summary>
        /// The change callback runs only when the stored value actually changes, and that is the
        /// moment the Closing subscription is made.
        /// </summary>
        public static readonly DependencyProperty ClosingCommandProperty = 
            DependencyProperty.RegisterAttached("ClosingCommand", typeof(ICommand), typeof(WindowEventToCommand), new PropertyMetadata(OnClosingCommandChanged));
        public static void SetClosingCommand(DependencyObject target, ICommand value)
        {
            target.SetValue(ClosingCommandProperty, value);
        }

        public static ICommand GetClosingCommand(DependencyObject target)
        {
            return (ICommand)target.GetValue(ClosingCommandProperty);
        }

        private static void OnClosingCommandChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (obj is Window)
            {
                (obj as Window).Closing += new CancelEventHandler(WindowOnClosing_Closing);
            }
        }

        /// <summary>
        /// The CancelEventArgs is the command parameter, so the command can set Cancel to true to
        /// keep the window open. The command is read when the event fires, so a later replacement
        /// takes effect and a null value does nothing.
        /// </summary>
        private static void WindowOnClosing_Closing(object sender, CancelEventArgs e)
        {
            ICommand command = WindowEventToCommand.GetClosingCommand(sender as Window);
            if (command != null)
                command.Execute(e);
        }

        public static readonly DependencyProperty LoadedCommandProperty = 
            DependencyProperty.RegisterAttached("LoadedCommand", typeof(ICommand), typeof(WindowEventToCommand), new PropertyMetadata(OnLoadedCommandChanged));
        public static void SetLoadedCommand(DependencyObject target, ICommand value)
        {
            target.SetValue(LoadedCommandProperty, value);
        }

        public static ICommand GetLoadedCommand(DependencyObject target)
        {
            return (ICommand)target.GetValue(LoadedCommandProperty);
        }

        private static void OnLoadedCommandChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (obj is Window)
            {
                (obj as Window).Loaded += MainWindowOnLoaded_Loaded;
            }
        }

        /// <summary>
        /// The command parameter here is the window itself (the sender), not the event args.
        /// </summary>
        private static void MainWindowOnLoaded_Loaded(object sender, RoutedEventArgs e)
        {
            ICommand command = WindowEventToCommand.GetLoadedCommand(sender as Window);
            if (command != null)
                command.Execute(sender);
        }

        /// <summary>
        /// Registered under the name "ClosedCommand", so XAML reaches it through SetClosedCommand
        /// and GetClosedCommand, which are the accessor names the attached-property syntax looks
        /// for.
        /// </summary>
        public static readonly DependencyProperty IniCommandProperty =
            DependencyProperty.RegisterAttached("ClosedCommand", typeof(ICommand), typeof(WindowEventToCommand), new PropertyMetadata(OnClosedCommandChange));
        public static void SetClosedCommand(DependencyObject target, ICommand value)
        {
            target.SetValue(IniCommandProperty, value);
        }

        public static ICommand GetClosedCommand(DependencyObject target)
        {
            return (ICommand)target.GetValue(IniCommandProperty);
        }

        public static void OnClosedCommandChange(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (obj is Window)
            {
                (obj as Window).Closed += WindowEventToCommand_Closed; // Raised after the window is closed
            }
        }

        /// <summary>
        /// This runs after the window has closed, so the command cannot cancel it; the window is
        /// passed as the parameter.
        /// </summary>
        static void WindowEventToCommand_Closed(object sender, System.EventArgs e)
        {
            ICommand command = WindowEventToCommand.GetClosedCommand(sender as Window);
            if (command != null)
                command.Execute(sender);
        }
    }
}
