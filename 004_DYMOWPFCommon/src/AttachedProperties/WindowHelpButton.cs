/*
 * Adds context help to a Window from two attached values, a help file and a topic ID. Setting the
 * ID registers the window once for its SourceInitialized and Closed events, through weak managers
 * that feed one shared listener. Once the native handle exists, the window gets a message hook and
 * an F1 Help command binding. Its handle is also mapped to it, so the static hook can find the
 * window. Both the hook and the binding end in ShowHelp, which opens the file at the topic, and
 * closing the window drops its handle mapping.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using DYMO.WPFCommon.WeakEvent;
using DYMO.WPFCommon.WeakEvent.Managers;
using F=System.Windows.Forms;

namespace DYMO.WPFCommon.AttachedProperties
{
    public class WindowHelpButton : IWeakEventListener
    {
        private static WindowHelpButton _instance;

        /// <summary>
        /// Keys are held weakly, so an entry marks a window as already hooked without keeping it
        /// alive. This keeps repeated ID changes from adding duplicate listeners.
        /// </summary>
        private static readonly ConditionalWeakTable<Window, object> _registeredWindows = new ConditionalWeakTable<Window, object>();

        private static WindowHelpButton Instance
        {
            get { return _instance ?? (_instance = new WindowHelpButton()); }
        }

        private WindowHelpButton()
        {
        }

        //Can Set the WindowHelpFile
        public static void SetWindowHelpFile(Window target, string value)
        {
            if (target == null)
            {
                return;
            }
            target.SetValue(WindowHelpFileProperty, value);
        }

        public static void SetWindowHelpID(Window target, int value)
        {
            if (target == null)
            {
                return;
            }
            target.SetValue(WindowHelpIDProperty, value);
            object registered;
            if (_registeredWindows.TryGetValue(target, out registered))
            {
                return;
            }
            // The order matters: if the ID arrives after the window already has its handle,
            // SourceInitialized has already fired, and no hook or binding is added.
            _registeredWindows.Add(target, new object());
            WeakEventManagerBase<SourceInitializedEventManager, Window>.AddListener(target, Instance);
            WeakEventManagerBase<WindowClosedEventManager, Window>.AddListener(target, Instance);
        }


        public static readonly DependencyProperty WindowHelpIDProperty
            = DependencyProperty.RegisterAttached(
                "WindowHelpID",
                typeof(int),
                typeof(WindowHelpButton),
                new PropertyMetadata(HelpIDChanged));

        public static readonly DependencyProperty WindowHelpFileProperty
            = DependencyProperty.RegisterAttached(
                "WindowHelpFile",
                typeof(string),
                typeof(WindowHelpButton),
                new PropertyMetadata(HelpFileChanged));

        private static void HelpIDChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d == null)
            {
                return;
            }
            // XAML sets the value without calling the setter, so this callback routes it into
            // SetWindowHelpID to register the listeners. The setter's SetValue with the same value
            // raises no further change, and an object that is not a Window becomes null and is
            // ignored there.
            SetWindowHelpID(d as Window, (int)e.NewValue);
        }

        private static void HelpFileChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d == null)
            {
                return;
            }
            // This works the same way as the ID callback, but a help file alone triggers no
            // registration.
            SetWindowHelpFile(d as Window, (string)e.NewValue);
        }

        #region HelpButton
        private static void OnWindowInitialized(object sender, EventArgs e)
        {
            var w = sender as Window;
            UiUtils.SetWindowIcons(w, true, false, false, true);
            var src = HwndSource.FromHwnd(new WindowInteropHelper(w).Handle);
            src.AddHook(WndProc);
            // The hook receives only the handle, so WndProc looks the window up here. The table
            // holds the window strongly until Closed removes the entry.
            _hashHandles[src.Handle] = w;
            //The CommandBinding is added if the Window is where the WindowHelpButton is set
            w.CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, Help_Executed)); //Pressing F1 for example
        }

        private static Hashtable _hashHandles = new Hashtable();

        private static void target_Closed(object sender, EventArgs e)
        {
            var w = sender as Window;
            // Values are compared by reference, and every stored handle is scanned.
            var hwnds = _hashHandles.Keys.Cast<object>().Where((key) => _hashHandles[key] == w);
            // Only the first handle that maps to this window is removed. There is none when the
            // window closed before SourceInitialized or got its help ID after it.
            var hwnd = hwnds.FirstOrDefault();
            if (hwnd != null)
                _hashHandles.Remove(hwnd);
        }

        private static void Help_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ShowHelp(sender as Window);
        }

        private static void ShowHelp(Window w)
        {
            string helpFile = (string)w.GetValue(WindowHelpFileProperty);
            // The ID is an int property, so ToString turns 1042 into "1042" for the TopicId
            // navigator.
            string helpID = w.GetValue(WindowHelpIDProperty).ToString();
            try
            {
                F.Help.ShowHelp(null, helpFile, F.HelpNavigator.TopicId, helpID);
            }
            catch (ArgumentException aex)
            {
                // Only ArgumentException is caught and traced here; any other exception from
                // ShowHelp reaches the caller.
                string s = String.Format("Problem starting help.  HelpFile:{0}   TopicID:{1}   Exception:{2}",
                                         helpFile,
                                         helpID,
                                         aex.ToString());
                Trace.TraceError(s);
            }
        }

        /// <summary>
        /// Callback associated with HwndSourceHook according to MSDN..
        /// </summary>
        private static IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Only message 0x0112 with wParam 61824 is acted on, and every other message passes
            // through. Setting handled stops default processing of this one message.
            if (msg == 0x0112 && wParam.ToInt32() == 61824)
            {
                //User has clicked ?
                Window w = _hashHandles[hWnd] as Window;
                ShowHelp(w);
                handled = true; // User has indicated that they have dealt with this clicked
            }
            return IntPtr.Zero;
        }
        #endregion

        #region IWeakEventListener Members

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            bool handled = false;
            if (managerType == typeof(SourceInitializedEventManager))
            {
                OnWindowInitialized(sender, e);
                handled = true;
            }
            else if (managerType == typeof(WindowClosedEventManager))
            {
                target_Closed(sender, e);
                handled = true;
            }
            return handled;
        }
        #endregion
    }
}
