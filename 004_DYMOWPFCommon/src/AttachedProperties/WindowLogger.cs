/*
 * Writes a Trace information line when a Window marked with the attached LogOnWindowOpenClose flag
 * loads and when it closes. Turning the flag on registers one shared listener with weak managers
 * for the window's Loaded and Closed events, and turning it off removes both, so the static
 * instance does not keep windows alive. The change callback runs only on a real change, so setting
 * true twice registers only once.
 */
using System;
using System.Diagnostics;
using System.Windows;
using DYMO.WPFCommon.WeakEvent;
using DYMO.WPFCommon.WeakEvent.Managers;

namespace DYMO.WPFCommon.AttachedProperties
{
    public class WindowLogger : IWeakEventListener
    {

        #region Public SuperClass API

        /// <summary>
        /// To indicate whether opening or closing this window should result in a log text output.
        /// Attach this property in the XAML of the Window we are interested in.
        /// </summary>
        public static readonly DependencyProperty LogOnWindowOpenCloseProperty
            = DependencyProperty.RegisterAttached(
            "LogOnWindowOpenClose",
            typeof(bool),
            typeof(WindowLogger),
            new PropertyMetadata(LogOnWindowOpenCloseChanged));

        public static void SetLogOnOpenClose(Window target, bool value)
        {
            target.SetValue(LogOnWindowOpenCloseProperty, value);
        }

        /// <summary>
        /// Both setters write the same property; this one's name matches the attached property's
        /// registered name.
        /// </summary>
        public static void SetLogOnWindowOpenClose(Window target, bool value)
        {
            SetLogOnOpenClose(target, value);
        }
        #endregion

        #region Private functionality

        private static WindowLogger _instance;

        private static WindowLogger Instance
        {
            get { return _instance ?? (_instance = new WindowLogger()); }
        }

        private WindowLogger()
        {
        }

        private static void LogOnWindowOpenCloseChanged(DependencyObject d,
                                                             DependencyPropertyChangedEventArgs e)
        {
            var w = d as Window;
            if (w==null) { return;}
            if ((bool)e.NewValue)
            {
                WeakEventManagerBase<LoadedEventManager, FrameworkElement>.AddListener(w, Instance);
                WeakEventManagerBase<WindowClosedEventManager, Window>.AddListener(w, Instance);
            }
            else
            {
                // Setting false raises a change only after the flag was true, so removal follows
                // an earlier registration.
                WeakEventManagerBase<LoadedEventManager, FrameworkElement>.RemoveListener(w, Instance);
                WeakEventManagerBase<WindowClosedEventManager, Window>.RemoveListener(w, Instance);
            }
        }
        #endregion

        #region Open/Close Tracing (within Sys.Diagnostics.Trace outputs)

        private static void OnWindowOpened(object sender, RoutedEventArgs e)
        {
            var w = sender as Window;
            Trace.TraceInformation(String.Format("The Window:[{0}] Opened", WindowDisplayString(w)));
        }

        private static void OnWindowClosed(object sender, EventArgs e)
        {
            var w = sender as Window;
            Trace.TraceInformation(String.Format("The Window:[{0}] Closed", WindowDisplayString((w))));
        }

        private static string WindowDisplayString(Window w)
        {
            // Joins the type's full name, Name and Title with colons. For example, a window of
            // type App.MainWindow named main and titled Labels gives App.MainWindow:main:Labels.
            return String.Format("{0}:{1}:{2}", w.GetType().FullName, w.Name, w.Title);
        }
        #endregion
        #region IWeakEventListener Members

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Because handled starts as true, the method reports handled for any manager type, not
            // only the two it dispatches.
            bool handled = true;
            if (managerType == typeof(LoadedEventManager))
            {
                // The Loaded event is what gets logged as the window opening.
                OnWindowOpened(sender, e as RoutedEventArgs);
                handled = true;
            }
            else if (managerType == typeof(WindowClosedEventManager))
            {
                OnWindowClosed(sender, e);
                handled = true;
            }
            return handled;
        }

        #endregion
    }
}
