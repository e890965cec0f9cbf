/*
 * Writes a trace information line when a Page loads and again when it unloads, once the
 * LogOnPageOpenClose attached property is true on that page. Setting the property subscribes the
 * page's Loaded and Unloaded events through weak event managers, with one shared PageLogger
 * instance as listener, and ReceiveWeakEvent passes each event to the matching handler.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using DYMO.WPFCommon.WeakEvent;
using DYMO.WPFCommon.WeakEvent.Managers;

namespace DYMO.WPFCommon.AttachedProperties
{
    /// <summary>
    /// The private single instance exists only to serve as the IWeakEventListener; every other
    /// member is static.
    /// </summary>
    public class PageLogger : IWeakEventListener
    {
        private static PageLogger _instance;

        public static readonly DependencyProperty LogOnPageOpenCloseProperty =
            DependencyProperty.RegisterAttached("LogOnPageOpenClose", typeof (bool), typeof (PageLogger),
                                                new PropertyMetadata(LogOnPageOpenCloseChanged));

        public static void SetLogOnOpenClose(Page target, bool value)
        {
            target.SetValue(LogOnPageOpenCloseProperty, value);
        }

        /// <summary>
        /// Both setters set the same property; XAML looks for the setter named after the registered
        /// property, which is this one.
        /// </summary>
        public static void SetLogOnPageOpenClose(Page target, bool value)
        {
            SetLogOnOpenClose(target, value);
        }

        /// <summary>
        /// Created on first use and reused, so RemoveListener gets the same object that AddListener
        /// registered.
        /// </summary>
        private static PageLogger Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PageLogger();
                }

                return _instance;
            }
        }

        private PageLogger()
        {
        }

        /// <summary>
        /// Ignores anything that isn't a Page; true subscribes both events, and false removes both.
        /// </summary>
        private static void LogOnPageOpenCloseChanged(DependencyObject d,
                                                      DependencyPropertyChangedEventArgs e)
        {
            Page window = d as Page;
            if (window == null)
            {
                return;
            }

            if ((bool) e.NewValue)
            {
                WeakEventManagerBase<LoadedEventManager, FrameworkElement>.AddListener(window, Instance);
                WeakEventManagerBase<UnloadedEventManager, FrameworkElement>.AddListener(window, Instance);
            }
            else
            {
                WeakEventManagerBase<LoadedEventManager, FrameworkElement>.RemoveListener(window, Instance);
                WeakEventManagerBase<UnloadedEventManager, FrameworkElement>.RemoveListener(window, Instance);
            }
        }

        private static void OnPageLoaded(object sender, RoutedEventArgs e)
        {
            Page window = sender as Page;
            Trace.TraceInformation(string.Format("The Page:[{0}] Loaded", PageDisplayString(window)));
        }

        private static void OnPageUnloaded(object sender, System.EventArgs e)
        {
            Page window = sender as Page;
            Trace.TraceInformation(string.Format("The Page:[{0}] Closed", PageDisplayString(window)));
        }

        /// <summary>
        /// Produces "Type:Name:Title", for example "App.Pages.Start:startPage:Start"; an empty Name
        /// or Title leaves its slot blank.
        /// </summary>
        private static string PageDisplayString(Page w)
        {
            return string.Format("{0}:{1}:{2}", w.GetType().FullName, w.Name, w.Title);
        }

        public bool ReceiveWeakEvent(System.Type managerType, object sender, System.EventArgs e)
        {
            bool result = false;
            if (managerType == typeof(LoadedEventManager))
            {
                OnPageLoaded(sender, e as RoutedEventArgs);
                result = true;
            }
            else if (managerType == typeof(UnloadedEventManager))
            {
                OnPageUnloaded(sender, e as RoutedEventArgs);
                result = true;
            }
            return result;
        }
    }
}
