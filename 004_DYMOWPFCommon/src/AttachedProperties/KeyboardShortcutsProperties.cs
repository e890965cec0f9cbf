/*
 * Lets XAML give WPF windows and elements keyboard-shortcut behaviour through attached properties,
 * with one shared listener receiving weak events. Setting TilesOnAlt to true on a Window
 * subscribes that listener to the window's PreviewKeyUp, and a left Alt release then runs
 * AppCommands.AltCommand routed from the window. Setting ShortcutContent on an element subscribes
 * the listener to its Loaded and Unloaded events. On load, GetInfo copies every attached value
 * into a ShortcutInfo, and the element is passed to AppCommands.RegisterShortcutCommand whenever
 * it is both visible and enabled. ReceiveWeakEvent routes each incoming event to its handler by
 * the type of the manager that raised it.
 */
using System.Windows;
using System.Windows.Input;
using DYMO.Common;
using DYMO.WPFCommon.Commands;
using DYMO.WPFCommon.KeyboardShortcuts;
using DYMO.WPFCommon.WeakEvent.Managers;
using DYMO.WPFCommon.WeakEvent;
using EventManager = System.Windows.EventManager;

namespace DYMO.WPFCommon.AttachedProperties
{
    public class KeyboardShortcutsProperties : IWeakEventListener
    {
        #region Instance

        /// <summary>
        /// Created on first access and then reused, so RemoveListener is given the same listener
        /// object that AddListener received.
        /// </summary>
        private static KeyboardShortcutsProperties _instance;

        private static KeyboardShortcutsProperties Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new KeyboardShortcutsProperties();
                }
                return _instance;
            }
        }

        private KeyboardShortcutsProperties()
        {
        }
        #endregion

        #region TilesOnAlt

        /// <summary>
        /// The changed callback runs only when the value actually changes, so setting false on a
        /// window that never had true adds or removes nothing.
        /// </summary>
        public static readonly DependencyProperty TilesOnAltProperty = DependencyProperty.RegisterAttached("TilesOnAlt", typeof(bool), typeof(KeyboardShortcutsProperties), new PropertyMetadata(TilesOnAltChanged));
        
        private static void TilesOnAltChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Any target that is not a Window is ignored, so the property has no effect on other
            // elements.
            var target = d as Window;

            if (target == null)
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                PreviewKeyUpEventManager.AddListener(target, Instance);
            }
            else
            {
                PreviewKeyUpEventManager.RemoveListener(target, Instance);
            }
        }
        
        public static void SetTilesOnAlt(Window target, bool value)
        {
            target.SetValue(TilesOnAltProperty, value);
        }

        #endregion

        #region Interactive Content(Add in control to bind to)

        /// <summary>
        /// This is the only per-element property with a change callback, so setting it is what opts
        /// an element in; the other shortcut properties are only read later by GetInfo.
        /// </summary>
        public static readonly DependencyProperty ShortcutContentProperty = DependencyProperty.RegisterAttached("ShortcutContent", typeof(string), typeof(KeyboardShortcutsProperties), new PropertyMetadata(ContentPropertyChanged));

        private static void ContentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var target = d as FrameworkElement;

            if (target == null)
            {
                return;
            }

            // Registration happens on Loaded rather than here, because the element may not be
            // visible or enabled yet when the property is set.
            LoadedEventManager.AddListener(target, Instance);

            UnloadedEventManager.AddListener(target, Instance);

        }

        public static void SetShortcutContent(FrameworkElement target, string value)
        {
            target.SetValue(ShortcutContentProperty, value);
        }

        #endregion // Interactive Content

        #region Register Tile

        public static readonly DependencyProperty ShortcutUnRegisterOnDisposeProperty = DependencyProperty.RegisterAttached("ShortcutUnRegisterOnDispose", typeof(IEventedDisposable), typeof(KeyboardShortcutsProperties), new PropertyMetadata(null, UnRegisterOnDisposeChanged));

        /// <summary>
        /// The new value is read but not used here; GetInfo reads this property when it builds the
        /// shortcut info.
        /// </summary>
        private static void UnRegisterOnDisposeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var target = e.NewValue as IEventedDisposable;

            if (d != null)
            {
            }
        }

        public static void SetShortcutUnRegisterOnDispose(FrameworkElement target, IEventedDisposable value)
        {
            target.SetValue(ShortcutUnRegisterOnDisposeProperty, value);
        }
        #endregion // Register Tile

        #region Command
        /// <summary>
        /// Has no change callback, so a new value is seen only the next time GetInfo runs, on load
        /// or on a visibility or enabled change.
        /// </summary>
        public static readonly DependencyProperty ShortcutCommandProperty = DependencyProperty.RegisterAttached("ShortcutCommand", typeof(ICommand), typeof(KeyboardShortcutsProperties), new PropertyMetadata(null));

        public static void SetShortcutCommand(FrameworkElement target, ICommand value)
        {
            target.SetValue(ShortcutCommandProperty, value);
        }
        #endregion // Command

        #region CommandParameter
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.RegisterAttached("CommandParameter", typeof(object), typeof(KeyboardShortcutsProperties), new PropertyMetadata(null));
        public static void SetCommandParameter(FrameworkElement target, object value)
        {
            target.SetValue(CommandParameterProperty, value);
        }
        #endregion // CommandParameter

        #region HideWhenExecute
        public static readonly DependencyProperty HideTilesAfterCommandProperty = DependencyProperty.RegisterAttached("HideTilesAfterCommand", typeof(bool), typeof(KeyboardShortcutsProperties), new PropertyMetadata((bool)false));
        public static void SetHideTilesAfterCommand(FrameworkElement target, bool value)
        {
            target.SetValue(HideTilesAfterCommandProperty, value);
        }
        #endregion // HideWhenExecute

        #region LimitTilesToChildren
        public static readonly DependencyProperty LimitTilesToChildrenOfProperty = DependencyProperty.RegisterAttached("LimitTilesToChildrenOf", typeof(string), typeof(KeyboardShortcutsProperties), new PropertyMetadata(""));

        public static void SetLimitTilesToChildrenOf(FrameworkElement target, string value)
        {
            target.SetValue(LimitTilesToChildrenOfProperty, value);
        }
        #endregion

        #region LimitToChildrenTwo
        public static readonly DependencyProperty LimitTilesToChildrenOfAnotherProperty = DependencyProperty.RegisterAttached("LimitTilesToChildrenOfAnother", typeof(string), typeof(KeyboardShortcutsProperties), new PropertyMetadata(""));

        public static void SetLimitTilesToChildrenOfAnother(FrameworkElement target, string value)
        {
            target.SetValue(LimitTilesToChildrenOfAnotherProperty, value);
        }
        #endregion

        #region ShowOnlyMyTiles
        /// <summary>
        /// Stored as a bool but set from a string, which suits string values written in XAML.
        /// </summary>
        public static readonly DependencyProperty ShowOnlyMyTilesProperty = DependencyProperty.RegisterAttached("ShowOnlyMyTiles", typeof(bool), typeof(KeyboardShortcutsProperties), new PropertyMetadata((bool)false));
        public static void SetShowOnlyMyTiles(FrameworkElement target, string value)
        {
            bool showOnlyMyTiles;
            // TryParse accepts "True" or "true" in any letter case; any other text, such as "yes",
            // "1" or null, leaves showOnlyMyTiles false.
            bool.TryParse(value, out showOnlyMyTiles);
            target.SetValue(ShowOnlyMyTilesProperty, showOnlyMyTiles);
        }
        #endregion

        #region Events
        /// <summary>
        /// While Alt is held, WPF reports the key as Key.System and puts the real key in SystemKey,
        /// so the left Alt release is detected there. CanExecute is checked with the same target
        /// before Execute.
        /// </summary>
        protected static void OnKey(object sender, KeyEventArgs a)
        {
            /*
             * currently this only shows hotkeys when the left alt key is pressed. This could also be modified to support the right alt key
             * or any key that could be used a modifier.
             */
            if (a.SystemKey == Key.LeftAlt && AppCommands.AltCommand.CanExecute(null, sender as IInputElement))
            {
                AppCommands.AltCommand.Execute(null, sender as IInputElement);
            }
        }

        /// <summary>
        /// Hooks visibility and enabled changes first, so later changes can register the element,
        /// and then registers it at once if it is already visible and enabled. CanExecute is asked
        /// with a null parameter, and Execute receives the built info.
        /// </summary>
        protected static void OnElementLoaded(object sender, System.EventArgs a)
        {
            if (sender != null)
            {
                var info = GetInfo(sender as FrameworkElement);
                info.Control.IsVisibleChanged += OnControlVisibleChanged;
                info.Control.IsEnabledChanged += OnControlEnabledChanged;

                if (info.Control.IsVisible && info.Control.IsEnabled && AppCommands.RegisterShortcutCommand.CanExecute(null, sender as IInputElement))
                {
                    AppCommands.RegisterShortcutCommand.Execute(info, sender as IInputElement);
                }
            }
        }

        /// <summary>
        /// Removes the handlers added on load; Loaded can fire again for the same element, and
        /// without this each reload would add another pair of handlers.
        /// </summary>
        protected static void OnElementUnLoaded(object sender, System.EventArgs a)
        {
            if (sender != null)
            {
                var info = GetInfo(sender as FrameworkElement);

                if (info != null)
                {
                    info.Control.IsVisibleChanged -= OnControlVisibleChanged;
                    info.Control.IsEnabledChanged -= OnControlEnabledChanged;
                }
            }
        }

        /// <summary>
        /// Runs on every visibility change but registers only when the element is now visible and
        /// also enabled; becoming hidden does nothing here.
        /// </summary>
        protected static void OnControlVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender != null)
            {
                var info = GetInfo(sender as FrameworkElement);

                if (info != null && info.Control.IsVisible && info.Control.IsEnabled && AppCommands.RegisterShortcutCommand.CanExecute(null, sender as IInputElement))
                {
                    AppCommands.RegisterShortcutCommand.Execute(info, sender as IInputElement);
                }
            }
        }

        /// <summary>
        /// Mirror of the visibility handler: registers only when the element is now enabled and
        /// also visible.
        /// </summary>
        protected static void OnControlEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender != null)
            {
                var info = GetInfo(sender as FrameworkElement);

                if (info != null && info.Control.IsEnabled && info.Control.IsVisible && AppCommands.RegisterShortcutCommand.CanExecute(null, sender as IInputElement))
                {
                    AppCommands.RegisterShortcutCommand.Execute(info, sender as IInputElement);
                }
            }
        }
        #endregion // Events

        #region GetInfo
        /// <summary>
        /// Builds a new snapshot on every call, so values changed since the last call are picked
        /// up.
        /// </summary>
        public static IKeyboardShortcut GetInfo(FrameworkElement sender)
        {
            var result = new ShortcutInfo();

            // Control is set before any value is read; if sender is null, the first GetValue
            // throws a NullReferenceException, the catch turns the result into null, and callers
            // that check for null skip the element.
            result.Control = sender;

            try
            {
                result.Content = (string)sender.GetValue(ShortcutContentProperty);
                result.Command = (ICommand)sender.GetValue(ShortcutCommandProperty);
                result.CommandParameter = sender.GetValue(CommandParameterProperty);
                // The bool casts succeed because both bool properties are registered with a false
                // default.
                result.HideTilesAfterCommand = (bool)sender.GetValue(HideTilesAfterCommandProperty);
                result.LimitTilesToChildrenOf = (string)sender.GetValue(LimitTilesToChildrenOfProperty);
                result.LimitTilesToChildrenOfAnother = (string)sender.GetValue(LimitTilesToChildrenOfAnotherProperty);
                result.ShowOnlyMyTiles = (bool)sender.GetValue(ShowOnlyMyTilesProperty);
                result.UnRegisterOnDispose = (IEventedDisposable)sender.GetValue(ShortcutUnRegisterOnDisposeProperty);
            }
            catch (System.NullReferenceException)
            {
                result = null;
            }

            return result;
        }
        #endregion

        #region IWeakEventListener Members

        /// <summary>
        /// Returns true for every manager type; event types it does not know are ignored rather
        /// than reported as unhandled.
        /// </summary>
        public bool ReceiveWeakEvent(System.Type managerType, object sender, System.EventArgs e)
        {
            var result = true;

            if (managerType == typeof(PreviewKeyUpEventManager))
            {
                OnKey(sender, e as KeyEventArgs);
            }
            else if (managerType == typeof(LoadedEventManager))
            {
                OnElementLoaded(sender, e);
            }
            else if (managerType == typeof(UnloadedEventManager))
            {
                OnElementUnLoaded(sender, e);
            }

            return result;
        }

        #endregion
    }
}
