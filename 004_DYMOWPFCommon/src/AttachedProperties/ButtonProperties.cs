/*
 * Attached properties that add click behavior to buttons. ButtonClickedEventFired makes a Button
 * raise a chosen routed event on every click. OpenOnPress opens a SplitButton's drop-down when its
 * main part is clicked. DelayOnClick stops a ButtonBase from taking mouse input for a number of
 * milliseconds after each click. Each change callback hooks a shared static Click handler when the
 * value is set (non-null, true, or a positive delay) and unhooks it otherwise; the event and delay
 * handlers read their settings back from the sender at click time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Timer = System.Windows.Forms.Timer;
using Xceed.Wpf.Toolkit;


namespace DYMO.WPFCommon.AttachedProperties
{
    public static class ButtonProperties
    {
        #region ButtonClickedEventFired

        /// <summary>
        /// Holds the RoutedEvent to raise; the target must be a Button, or the change callback
        /// throws.
        /// </summary>
        public static readonly DependencyProperty ButtonClickedEventFiredProperty
            = DependencyProperty.RegisterAttached("ButtonClickedEventFired", 
            typeof(RoutedEvent), 
            typeof(ButtonProperties), 
            new FrameworkPropertyMetadata(OnButtonClickedEventFired));

        public static RoutedEvent GetButtonClickedEventFired(DependencyObject obj)
        {
            return (RoutedEvent)obj.GetValue(ButtonClickedEventFiredProperty);
        }

        public static void SetButtonClickedEventFired(DependencyObject obj, RoutedEvent value)
        {
            obj.SetValue(ButtonClickedEventFiredProperty, value);
        }

        private static void OnButtonClickedEventFired(DependencyObject obj,
            DependencyPropertyChangedEventArgs args)
        {
            if (obj is Button == false)
                throw new ArgumentException("Button Clicked event only for Button");

            Button btn = obj as Button;
            // Only null unhooks; replacing one event with another runs the add branch again, which
            // adds a second subscription.
            if (args.NewValue != null)
            {
                btn.Click += btn_Click;
            }
            else
            {
                btn.Click -= btn_Click;
            }
        }

        static void btn_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            RoutedEvent ev = GetButtonClickedEventFired(btn);
            // The event starts at the button and routes by its own registered strategy; it is read
            // at click time, so the latest value is raised.
            btn.RaiseEvent(new RoutedEventArgs(ev));
        }

        #endregion

        #region OpenOnClick

        public static readonly DependencyProperty OpenOnPressProperty
            = DependencyProperty.RegisterAttached("OpenOnPress",
            typeof(bool),
            typeof(ButtonProperties),
            new FrameworkPropertyMetadata(false, OnOpenOnPressChanged));

        public static bool GetOpenOnPress(DependencyObject obj)
        {
            return (bool)obj.GetValue(OpenOnPressProperty);
        }

        public static void SetOpenOnPress(DependencyObject obj, bool value)
        {
            obj.SetValue(OpenOnPressProperty, value);
        }

        private static void OnOpenOnPressChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs args)
        {
            SplitButton sb = obj as SplitButton;
            if (sb == null)
                throw new ArgumentException("OpenOnPress can only be set on a SplitButton");

            if ((bool)args.NewValue)
            {
                sb.Click += sb_Click;
            }
            else
            {
                sb.Click -= sb_Click;
            }
        }

        static void sb_Click(object sender, RoutedEventArgs e)
        {
            SplitButton sb = sender as SplitButton;
            ((SplitButton)sb).IsOpen = true;
        }

        #endregion

        #region DelayOnClick

        public static readonly DependencyProperty DelayOnClickProperty
            = DependencyProperty.RegisterAttached("DelayOnClick",
            typeof(int),
            typeof(ButtonProperties),
            new FrameworkPropertyMetadata(0, OnDelayOnClickChanged));

        public static int GetDelayOnClick(DependencyObject obj)
        {
            return (int)obj.GetValue(DelayOnClickProperty);
        }

        public static void SetDelayOnClick(DependencyObject obj, int value)
        {
            obj.SetValue(DelayOnClickProperty, value);
        }

        private static void OnDelayOnClickChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs args)
        {
            ButtonBase bb = obj as ButtonBase;
            if (bb == null)
                throw new Exception("DelayOnClick can only be set on a button");

            int delay = GetDelayOnClick(obj);
           
            // This runs on each change, so a move from one positive delay to another adds a second
            // subscription, while a change to 0 or less removes one.
            if (delay > 0)
                bb.Click += bb_Click;
            else
                bb.Click -= bb_Click;
        }

        static void bb_Click(object sender, RoutedEventArgs e)
        {
            ButtonBase bb = sender as ButtonBase;
            // IsHitTestVisible blocks only mouse hit testing; keyboard activation still works
            // during the delay.
            bb.IsHitTestVisible = false;

            // A new Windows Forms timer is made for each click. Its Interval is in milliseconds,
            // so DelayOnClick 500 keeps the button off mouse input for about half a second, and
            // Tick runs on the UI thread through the message loop.
            Timer t = new Timer();
            t.Interval = GetDelayOnClick(bb);
            // Tag carries the button so the shared static Tick handler knows which one to restore.
            t.Tag = bb;
            t.Tick += timer_Tick;
            t.Start();
        }

        static void timer_Tick(object sender, EventArgs e)
        {
            Timer t = sender as Timer;
            // Stopped on the first tick so each timer re-enables its button once.
            t.Stop();
            ButtonBase bb = t.Tag as ButtonBase;
            bb.IsHitTestVisible = true;
        }

        #endregion
    }
}
