/*
 * Keeps a SlidingInfoPanel expanded for a set number of seconds after it loads, then lets it slide
 * shut. Changing the attached InitialSlidePause value on a panel registers one shared listener for
 * the panel's Loaded and Unloaded events through weak event managers, so the static listener does
 * not keep panels alive. On load, the panel is expanded with animation off, and a timer later
 * turns animation back on and collapses it. On unload, the Loaded listener is removed.
 */
using System;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.WeakEvent;
using DYMO.WPFCommon.WeakEvent.Managers;

namespace DYMO.WPFCommon.AttachedProperties
{
    public class ShowInformationPanel : IWeakEventListener
    {
        private static ShowInformationPanel _instance;

        private static ShowInformationPanel Instance
        {
            get { return _instance ?? (_instance = new ShowInformationPanel()); }
        }

        private ShowInformationPanel()
        {
        }

        public static void SetInitialSlidePause(SlidingInfoPanel target, int value)
        {
            target.SetValue(InitialSlidePauseProperty, value);
        }

        /// <summary>
        /// The default is 5 seconds. Listeners are added only in the change callback, so a panel
        /// whose value never changes from the default gets none.
        /// </summary>
        public static readonly DependencyProperty InitialSlidePauseProperty
            = DependencyProperty.RegisterAttached(
                "InitialSlidePause",
                typeof (int),
                typeof (ShowInformationPanel),
                new PropertyMetadata(5, SlidePauseChanged));

        private static void SlidePauseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var sip = d as SlidingInfoPanel;
            if (sip != null)
            {
                int val = (int) e.NewValue;
                WeakEventManagerBase<FrameworkElementLoadedManager, FrameworkElement>.AddListener(sip, Instance);
                WeakEventManagerBase<FrameworkElementUnloadedManager, FrameworkElement>.AddListener(sip, Instance);
            }
        }

        private static void sip_Unloaded(object sender, RoutedEventArgs e)
        {
            var sip = sender as SlidingInfoPanel;
            try
            {
                WeakEventManagerBase<FrameworkElementLoadedManager, FrameworkElement>.RemoveListener(sip, Instance);
            }
            catch (Exception) //Removing w/o adding
            {
            }
        }

        private static void sip_Loaded(object sender, RoutedEventArgs e)
        {
            var sip = sender as SlidingInfoPanel;
            sip.PanelIsExpanded = true;
            sip.AllowAnimation = false;
            var v = (int) sip.GetValue(InitialSlidePauseProperty);
            // The pause is in seconds, so 5 becomes a 5000 ms interval. A value of 0 or below
            // makes the Timer constructor throw.
            int sleepTime = 1000*v;
            var t = new System.Timers.Timer(sleepTime);
            // Elapsed runs on a thread-pool thread, so the collapse is queued to the panel's
            // dispatcher at Background priority. The timer then stops, so it fires only once.
            t.Elapsed += delegate
                {
                    sip.AllowAnimation = true;
                    sip.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                                               new ThreadStart(() => { sip.PanelIsExpanded = false; }));
                    t.Stop();
                };
            t.Start();
        }

        #region IWeakEventListener Members

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            bool handled = false;
            if (managerType == typeof (FrameworkElementLoadedManager))
            {
                sip_Loaded(sender, e as RoutedEventArgs);
                handled = true;
            }
            else if (managerType == typeof (FrameworkElementUnloadedManager))
            {
                sip_Unloaded(sender, e as RoutedEventArgs);
                handled = true;
            }
            return handled;
        }

        #endregion
    }
}
