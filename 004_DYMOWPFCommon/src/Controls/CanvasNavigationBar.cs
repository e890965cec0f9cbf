/*
 * Provides a scroll viewer that zooms one named descendant element and carries the input logic for
 * typing label and issue numbers. Setting CurrentZoom runs CoerceCurrentZoom first, then
 * OnCurrentZoomChanged, which scales the target, refreshes the zoom combo box text and raises
 * ZoomChanged. Ctrl with the mouse wheel or plus/minus steps through preset zoom levels, and on
 * Loaded the zoom can be fitted to the content or to a sheet viewer. Typed numbers arrive through
 * TextBox-parameter commands that either push the text to its binding source or restore it and
 * raise a balloon flag. ZoomConverter turns a zoom factor into percent text and back, and all
 * instances share one style loaded once.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using DYMO.WPFCommon.HelperClasses;
using System.Windows.Threading;
using DYMO.Common;

namespace DYMO.WPFCommon.Controls
{
    public class CanvasNavigationBar : ScrollViewer
    {
        private const string STYLE_URI =
            "pack://application:,,,/DYMO.WPFCommon;component/ControlTemplates/CanvasNavigationBarTemplates.xaml";

        /// <summary>
        /// Shared by every instance and loaded on first construction. If the dictionary lacks the
        /// "CanvasNavigationBarStyle" key, the `as` cast leaves it null, so the load is tried again
        /// by the next constructor.
        /// </summary>
        private static Style _style;

        #region Constructors
        public CanvasNavigationBar()
        {
            if (_style == null)
                _style =
                    new ResourceDictionary {Source = new Uri(STYLE_URI)}["CanvasNavigationBarStyle"] as Style;
            
            // The style is assigned in code, so every bar gets it even when no implicit style is
            // in scope.
            Style = _style;
            // The preview (tunneling) events reach the bar before its descendants, so the Ctrl
            // shortcuts are seen even when a child control has focus.
            PreviewMouseWheel +=
                new System.Windows.Input.MouseWheelEventHandler(CanvasNavigationBar_MouseWheel);
            
            PreviewKeyDown += new KeyEventHandler(CanvasNavigationBar_PreviewKeyDown);
            Loaded += new RoutedEventHandler(CanvasNavigationBar_Loaded);
        }
        
        #endregion

        /// <summary>
        /// Base is not called, so the ScrollViewer's built-in keyboard scrolling does not run here,
        /// and the event is left unhandled so it keeps bubbling.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            e.Handled = false;
        }

        #region Dependency Properties
        public static readonly DependencyProperty CanvasBarBackgroundProperty =
            DependencyProperty.Register("CanvasBarBackground", typeof (Brush),
                                            typeof (CanvasNavigationBar));

        public static readonly DependencyProperty CanvasBarBorderBrushProperty =
            DependencyProperty.Register("CanvasBarBorderBrush", typeof (Brush),
                                            typeof (CanvasNavigationBar));
        
        public static readonly DependencyProperty IsRulerOnProperty =
            DependencyProperty.Register("IsRulerOn", typeof (bool),
            typeof (CanvasNavigationBar));

        /// <summary>
        /// Unlike the other boolean properties, this one defaults to true.
        /// </summary>
        public static readonly DependencyProperty IsDataGridEnabledProperty =
             DependencyProperty.Register("IsDataGridEnabled", typeof(bool),
             typeof(CanvasNavigationBar), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Holds the element name that OnCurrentZoomChanged looks up to apply the scale. The
        /// default name is "ZoomTarget".
        /// </summary>
        public static readonly DependencyProperty ZoomTargetProperty =
            DependencyProperty.Register("ZoomTarget", typeof (string), typeof (CanvasNavigationBar),
                                        new FrameworkPropertyMetadata("ZoomTarget"));

        /// <summary>
        /// The default 1.0 means 100%. The coerce callback runs before the change callback, so
        /// out-of-range values never reach the transform.
        /// </summary>
        public static readonly DependencyProperty CurrentZoomProperty =
            DependencyProperty.Register("CurrentZoom", typeof(double), typeof(CanvasNavigationBar),
           new FrameworkPropertyMetadata(1.0d, OnCurrentZoomChanged, CoerceCurrentZoom));

        public static readonly DependencyProperty MinZoomProperty =
            DependencyProperty.Register("MinZoom", typeof (double), typeof (CanvasNavigationBar),
                                        new FrameworkPropertyMetadata(0.01d, OnZoomChanged));

        public static readonly DependencyProperty MaxZoomProperty =
            DependencyProperty.Register("MaxZoom", typeof (double), typeof (CanvasNavigationBar),
                                        new FrameworkPropertyMetadata(100d, OnZoomChanged));

        public static readonly DependencyProperty NextCommandProperty =
            DependencyProperty.Register("NextCommand", typeof (ICommand),
                                        typeof (CanvasNavigationBar));

        public static readonly DependencyProperty PreviousCommandProperty =
            DependencyProperty.Register("PreviousCommand", typeof (ICommand),
                                        typeof (CanvasNavigationBar));

        public static readonly DependencyProperty SetFirstLabelErrorCommandProperty =
           DependencyProperty.Register("SetFirstLabelErrorCommand", typeof(ICommand),
                                       typeof(CanvasNavigationBar));

        public static readonly DependencyProperty NextErrorCommandProperty =
           DependencyProperty.Register("NextErrorCommand", typeof(ICommand),
                                       typeof(CanvasNavigationBar));

        public static readonly DependencyProperty PreviousErrorCommandProperty =
           DependencyProperty.Register("PreviousErrorCommand", typeof(ICommand),
                                       typeof(CanvasNavigationBar));

        /// <summary>
        /// Binds two-way by default, so a binding on this property writes changes back to its
        /// source without extra setup.
        /// </summary>
        public static DependencyProperty CurrentLabelIndexProperty =
            DependencyProperty.Register("CurrentLabelIndex", typeof(int), typeof(CanvasNavigationBar),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            OnCurrentLabelIndexChanged));

        public static DependencyProperty CurrentLabelWithIssueIndexProperty =
            DependencyProperty.Register("CurrentLabelWithIssueIndex", typeof(int), typeof(CanvasNavigationBar),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            OnCurrentLabelErrorIndexChanged));

        /// <summary>
        /// The default of 1 is the upper bound TextEnter accepts when nothing is bound.
        /// </summary>
        public static readonly DependencyProperty TotalLabelCountProperty =
           DependencyProperty.Register("TotalLabelCount", typeof(int), typeof(CanvasNavigationBar),
           new FrameworkPropertyMetadata(1));

        public static readonly DependencyProperty TotalLabelErrorCountProperty =
           DependencyProperty.Register("TotalLabelErrorCount", typeof(int), typeof(CanvasNavigationBar),
           new FrameworkPropertyMetadata(0));

        public static readonly DependencyProperty IsErrorLoadingProperty =
        DependencyProperty.Register("IsErrorLoading", typeof(bool), typeof(CanvasNavigationBar),
           new FrameworkPropertyMetadata(false));

       public static readonly DependencyProperty IsCurrentLabelHasErrorProperty =
          DependencyProperty.Register("IsCurrentLabelHasError", typeof(bool), typeof(CanvasNavigationBar),
           new FrameworkPropertyMetadata(false, OnLabelRowChanged));


        /// <summary>
        /// Not data bindable and set only through the private setter by UpdateLabelNumberMessage
        /// and UpdateErrorNumberMessage. Both the label path and the issue path share it.
        /// </summary>
        public static readonly DependencyProperty InvalidLabelNumberMessageProperty =
           DependencyProperty.Register("InvalidLabelNumberMessage", typeof(string), typeof(CanvasNavigationBar),
           new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.NotDataBindable));

        public static readonly DependencyProperty InvalidZoomMessageProperty =
            DependencyProperty.Register("InvalidZoomMessage", typeof (string),
                                        typeof (CanvasNavigationBar),
                                        new FrameworkPropertyMetadata(string.Empty,
                                                                      FrameworkPropertyMetadataOptions.
                                                                          NotDataBindable));

        public static readonly DependencyProperty ShowZoomBalloonProperty =
            DependencyProperty.Register("ShowZoomBalloon", typeof (bool), typeof (CanvasNavigationBar));

        public static readonly DependencyProperty ShowLabelNumberBalloonProperty =
          DependencyProperty.Register("ShowLabelNumberBalloon", typeof(bool), typeof(CanvasNavigationBar));

        public static readonly DependencyProperty ShowInContextHelpProperty =
        DependencyProperty.Register("ShowInContextHelp", typeof(bool), typeof(CanvasNavigationBar),
           new FrameworkPropertyMetadata(false));

       /// <summary>
       /// The default comes from the localized resource once, when the type's static fields
       /// initialize, so a later culture change does not alter it.
       /// </summary>
       public static readonly DependencyProperty NavTextProperty =
           DependencyProperty.Register("NavText", typeof(string), typeof(CanvasNavigationBar),
           new FrameworkPropertyMetadata(DYMO.WPFCommon.Resources.LocalizationResources.Controls.LabelText));

       public static readonly DependencyProperty ZoomToFitOnLoadProperty =
       DependencyProperty.Register("ZoomToFitOnLoad", typeof(ZoomRules), typeof(CanvasNavigationBar),
          new FrameworkPropertyMetadata(ZoomRules.None));

       public static readonly DependencyProperty IsSheetLabelBarProperty =
       DependencyProperty.Register("IsSheetLabelBar", typeof(bool), typeof(CanvasNavigationBar),
          new FrameworkPropertyMetadata(false));

        #endregion

        /// <summary>
        /// The same eight levels as display text and as factors. GetNextZoomPercentage reads only
        /// the numeric list, so editing one list does not change the other.
        /// </summary>
        private List<string> _zoomPercentages = new List<string> { "10%", "25%", "50%", "100%", "150%", "200%", "300%", "400%" };
        private List<double> _zoomPercentagesD = new List<double> { 0.1, 0.25, 0.5, 1, 1.5, 2, 3, 4 };

        public List<string> ZoomPercentages
        {
            get { return _zoomPercentages; }
        }

        /// <summary>
        /// A new list is built on each get. It holds digits, navigation and editing keys and
        /// Return, with no minus or decimal separator, so a filter built on it admits only
        /// non-negative whole numbers.
        /// </summary>
        public List<Key> ValidChars
        {
            get
            {
                return new List<Key>
                           {
                               Key.D0, Key.D1, Key.D2, Key.D3, Key.D4, Key.D5, Key.D6, Key.D7, Key.D8, Key.D9,
                               Key.Left, Key.Up, Key.Right, Key.Down, Key.Back, Key.Delete, Key.Home, Key.End, Key.Return,
                               Key.NumPad0, Key.NumPad1, Key.NumPad2, Key.NumPad3, Key.NumPad4, Key.NumPad5,
                               Key.NumPad6, Key.NumPad7, Key.NumPad8, Key.NumPad9
                           };
            }
        }

        #region Events
        /// <summary>
        /// Raised from OnCurrentZoomChanged with null event args after the new transform is
        /// applied.
        /// </summary>
        public event EventHandler ZoomChanged;

        #endregion

        #region Properties
        public Brush CanvasBarBackground
        {
            get { return GetValue(CanvasBarBackgroundProperty) as Brush; }
            set { SetValue(CanvasBarBackgroundProperty, value); }
        }

        public Brush CanvasBarBorderBrush
        {
            get { return GetValue(CanvasBarBorderBrushProperty) as Brush; }
            set { SetValue(CanvasBarBorderBrushProperty, value); }
        }

        public bool IsRulerOn
        {
            get { return (bool)GetValue(IsRulerOnProperty); }
            set { SetValue(IsRulerOnProperty, value); }
        }

        public bool IsDataGridEnabled
        {
            get
            {
                return (bool)GetValue(IsDataGridEnabledProperty);
            }
            set
            {
                SetValue(IsDataGridEnabledProperty, value);
            }
        }

        public string ZoomTarget
        {
            get { return (string) GetValue(ZoomTargetProperty); }
            set { SetValue(ZoomTargetProperty, value); }
        }

        public double CurrentZoom
        {
            get { return (double) GetValue(CurrentZoomProperty); }
            set { SetValue(CurrentZoomProperty, value); }
        }

        /// <summary>
        /// Rejects rather than clamps. With MinZoom 0.01 and MaxZoom 100, a request of 150 sets
        /// ShowZoomBalloon and returns the existing CurrentZoom, while 2.5 passes through
        /// unchanged.
        /// </summary>
        private static object CoerceCurrentZoom(DependencyObject obj, object value)
        {
            CanvasNavigationBar canvasNavigationBar = obj as CanvasNavigationBar;

            double valueD = (double)value;

            if (valueD < canvasNavigationBar.MinZoom || valueD > canvasNavigationBar.MaxZoom)
            {
                canvasNavigationBar.ShowZoomBalloon = true;
                // Returning the current value means the effective value does not change, so
                // OnCurrentZoomChanged does not fire for a rejected request.
                return canvasNavigationBar.CurrentZoom;
            }
            return valueD;

        }

        /// <summary>
        /// Finds the optional LabelEditFrame and the element named by ZoomTarget, rescales it, then
        /// refreshes the combo box text and notifies listeners. When no element matches the name,
        /// only the last two steps happen.
        /// </summary>
        private static void OnCurrentZoomChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            CanvasNavigationBar target = obj as CanvasNavigationBar;

            LabelEditFrame le = obj.FindVisualChild<LabelEditFrame>();
            FrameworkElement zoomTarget = obj.FindVisualChild<FrameworkElement>(target.ZoomTarget);

            if (zoomTarget != null)
            {
                // The transform is a LayoutTransform, so the scaled size feeds layout and the
                // ScrollViewer's extent and scrollable range follow the zoom. Scaling is uniform
                // on both axes.
                ScaleTransform lt = new ScaleTransform(target.CurrentZoom, target.CurrentZoom, 0.0, 0.0);
                zoomTarget.LayoutTransform = lt;

                // Only runs when a LabelEditFrame exists in the tree, and it receives the zoom
                // target it should scroll within.
                if (le != null)
                    le.BringSelectedObjectIntoView(zoomTarget);
            }

            DymoIconComboBox cb = obj.FindVisualChild<DymoIconComboBox>("comboZoom");

            if (cb != null)
            {
                // Forces the combo box to re-read its bound text, so the displayed percentage
                // matches zoom changes made from code, the wheel or the keyboard.
                cb.GetBindingExpression(ComboBox.TextProperty).UpdateTarget();
            }


            if (target.ZoomChanged != null)
                target.ZoomChanged(target, null);
        }

        public double MinZoom
        {
            get { return (double) GetValue(MinZoomProperty); }
            set { SetValue(MinZoomProperty, value); }
        }

        /// <summary>
        /// Shared by MinZoom and MaxZoom, and its only effect is rebuilding the out-of-range
        /// message with the new bounds.
        /// </summary>
        private static void OnZoomChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            CanvasNavigationBar target = obj as CanvasNavigationBar;

            target.UpdateZoomMessage();

        }

        public double MaxZoom
        {
            get { return (double) GetValue(MaxZoomProperty); }
            set { SetValue(MaxZoomProperty, value); }
        }

        public ICommand NextCommand
        {
            get { return GetValue(NextCommandProperty) as ICommand; }
            set { SetValue(NextCommandProperty, value); }
        }

        public ICommand PreviousCommand
        {
            get { return GetValue(PreviousCommandProperty) as ICommand; }
            set { SetValue(PreviousCommandProperty, value); }
        }

        public ICommand SetFirstLabelErrorCommand
        {
            get { return GetValue(SetFirstLabelErrorCommandProperty) as ICommand; }
            set { SetValue(SetFirstLabelErrorCommandProperty, value); }
        }


        public ICommand NextErrorCommand
        {
            get { return GetValue(NextErrorCommandProperty) as ICommand; }
            set { SetValue(NextErrorCommandProperty, value); }
        }

        public ICommand PreviousErrorCommand
        {
            get { return GetValue(PreviousErrorCommandProperty) as ICommand; }
            set { SetValue(PreviousErrorCommandProperty, value); }
        }

        private DYMO.WPFCommon.MVVM.DelegateCommand<TextBox> _enterErrorNumberCommand;

        /// <summary>
        /// Created on first access and cached, so bindings keep receiving the same command
        /// instance.
        /// </summary>
        public ICommand EnterErrorNumberCommand
        {
            get
            {
                if (_enterErrorNumberCommand == null)
                {
                    _enterErrorNumberCommand = new DYMO.WPFCommon.MVVM.DelegateCommand<TextBox>(EnterErrorNumber);
                }
                return _enterErrorNumberCommand;
            }
        }


        /// <summary>
        /// Validates a typed issue number against 1..TotalLabelErrorCount. A valid number is pushed
        /// through the text box's own Text binding, and any other input restores the current value
        /// and shows the balloon.
        /// </summary>
        private void EnterErrorNumber(TextBox tb)
        {
            if (tb != null)
            {
                // Text already equal to the current index needs no work. A leading-zero entry such
                // as "03" for index 3 differs as text, so it is parsed and pushed.
                if (tb.Text != CurrentLabelWithIssueIndex.ToString())
                {
                    try
                    {
                        // Convert.ToInt32 throws FormatException for empty or non-numeric text and
                        // OverflowException beyond the int range. With TotalLabelErrorCount 5, "4"
                        // is accepted while "0", "6" and "x" are rejected.
                        if (Convert.ToInt32(tb.Text) > 0 && Convert.ToInt32(tb.Text) <= TotalLabelErrorCount)
                        {
                            BindingExpression be = BindingOperations.GetBindingExpression(tb, TextBox.TextProperty);
                            // Writes the typed text to whatever source the text box's Text binding
                            // points at. The bar does not set the index itself.
                            be.UpdateSource();
                            tb.SelectAll();
                        }
                        else
                        {                         
                            // Throwing here sends out-of-range numbers through the same
                            // restore-and-balloon path as unparsable text.
                            throw new FormatException();
                        }
                    }
                    catch (OverflowException)
                    {
                        // Restores the last accepted index and selects it so the next keystroke
                        // replaces it. The message is rebuilt before the balloon flag is raised.
                        tb.Text = CurrentLabelWithIssueIndex.ToString();
                        tb.SelectAll();

                        UpdateErrorNumberMessage();
                        ShowLabelNumberBalloon = true;
                    }
                    catch (FormatException)
                    {
                        tb.Text = CurrentLabelWithIssueIndex.ToString();
                        tb.SelectAll();

                        UpdateErrorNumberMessage();
                        ShowLabelNumberBalloon = true;
                    }
                }
            }
        }

        private DYMO.WPFCommon.MVVM.DelegateCommand<TextBox> _textEnterCommand;

        public ICommand TextEnterCommand
        {
            get
            {
                if (_textEnterCommand == null)
                {
                    _textEnterCommand = new DYMO.WPFCommon.MVVM.DelegateCommand<TextBox>(TextEnter);
                }
                return _textEnterCommand;
            }
        }

        /// <summary>
        /// Same validation as EnterErrorNumber, but against CurrentLabelIndex and TotalLabelCount.
        /// With TotalLabelCount 12, "12" is pushed, while "13" or "abc" restores the current index
        /// and shows the balloon with a message naming 12.
        /// </summary>
        private void TextEnter(TextBox tb)
        {
            if (tb != null)
            {
                if (tb.Text != CurrentLabelIndex.ToString())
                {
                    try
                    {
                        if (Convert.ToInt32(tb.Text) > 0 && Convert.ToInt32(tb.Text) <= TotalLabelCount)
                        {
                            BindingExpression be = BindingOperations.GetBindingExpression(tb, TextBox.TextProperty);
                            be.UpdateSource();
                            tb.SelectAll();
                        }
                        else
                        {
                           
                            throw new FormatException();
                        }
                    }
                    catch (OverflowException)
                    {
                        tb.Text = CurrentLabelIndex.ToString();
                        tb.SelectAll();

                        UpdateLabelNumberMessage();
                        ShowLabelNumberBalloon = true;
                    }
                    catch (FormatException)
                    {
                        tb.Text = CurrentLabelIndex.ToString();
                        tb.SelectAll();

                        UpdateLabelNumberMessage();
                        ShowLabelNumberBalloon = true;
                    }
                }
            }
        }
        /// <summary>
        /// A separate cached command that also runs TextEnter, so leaving the text box validates
        /// and commits exactly as pressing Enter does.
        /// </summary>
        private DYMO.WPFCommon.MVVM.DelegateCommand<TextBox> _LostFocusCommand;

        public ICommand LostFocusCommand
        {
            get
            {
                if (_LostFocusCommand == null)
                {
                    _LostFocusCommand = new DYMO.WPFCommon.MVVM.DelegateCommand<TextBox>(TextEnter);
                }
                return _LostFocusCommand;
            }
        }
        
        public int CurrentLabelIndex
        {
            get { return (int)GetValue(CurrentLabelIndexProperty); }
            set { SetValue(CurrentLabelIndexProperty, value); }
        }

        private static void OnCurrentLabelIndexChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
           
        }

        public int CurrentLabelWithIssueIndex
        {
            get { return (int)GetValue(CurrentLabelWithIssueIndexProperty); }
            set { SetValue(CurrentLabelWithIssueIndexProperty, value); }
        }

        private static void OnCurrentLabelErrorIndexChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
           
        }

        public int TotalLabelCount
        {
            get { return (int)GetValue(TotalLabelCountProperty); }
            set { SetValue(TotalLabelCountProperty, value); }
        }

        public int TotalLabelErrorCount
        {
            get { return (int)GetValue(TotalLabelErrorCountProperty); }
            set { SetValue(TotalLabelErrorCountProperty, value); }
        }

        public bool IsErrorLoading
        {
            get { return (bool)GetValue(IsErrorLoadingProperty); }
            set { SetValue(IsErrorLoadingProperty, value); }
        }

        public bool IsCurrentLabelHasError
        {
            get { return (bool)GetValue(IsCurrentLabelHasErrorProperty); }
            set { SetValue(IsCurrentLabelHasErrorProperty, value); }
        }

        private static void OnLabelRowChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {

        }

        public string InvalidLabelNumberMessage
        {
            get { return (string)GetValue(InvalidLabelNumberMessageProperty); }
            private set { SetValue(InvalidLabelNumberMessageProperty, value); }
        }

        public string InvalidZoomMessage
        {
            get { return (string)GetValue(InvalidZoomMessageProperty); }
            private set { SetValue(InvalidZoomMessageProperty, value); }
        }

        public bool ShowZoomBalloon
        {
            get { return (bool) GetValue(ShowZoomBalloonProperty); }
            set { SetValue(ShowZoomBalloonProperty, value); }
        }

        public bool ShowLabelNumberBalloon
        {
            get { return (bool)GetValue(ShowLabelNumberBalloonProperty); }
            set { SetValue(ShowLabelNumberBalloonProperty, value); }
        }

        public bool ShowInContextHelp
        {
            get { return (bool)GetValue(ShowInContextHelpProperty); }
            set { SetValue(ShowInContextHelpProperty, value); }
        }

        /// <summary>
        /// A plain CLR property without change notification. It picks the sheet help text whenever
        /// IsSheetLabelBar is true at the moment of reading.
        /// </summary>
        public string InContextHelp
        {
            get
            {
                string help = DYMO.WPFCommon.Resources.LocalizationResources.Controls.LabelNavigationICHelp;

                if(IsSheetLabelBar)
                   help = DYMO.WPFCommon.Resources.LocalizationResources.Controls.LabelNavigationSheetICHelp;

                return help;
            }
        }

        public string NavText
        {
            get { return (string)GetValue(NavTextProperty); }
            set { SetValue(NavTextProperty, value); }
        }

        public ZoomRules ZoomToFitOnLoad
        {
            get { return (ZoomRules)GetValue(ZoomToFitOnLoadProperty); }
            set { SetValue(ZoomToFitOnLoadProperty, value); }
        }

        public bool IsSheetLabelBar
        {
            get { return (bool)GetValue(IsSheetLabelBarProperty); }
            set { SetValue(IsSheetLabelBarProperty, value); }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Shows the bounds as percentages, so the defaults 0.01 and 100 format as 1 and 10000.
        /// </summary>
        private void UpdateZoomMessage()
        {
            InvalidZoomMessage = string.Format(DYMO.WPFCommon.Resources.LocalizationResources.Controls.InvalidZoomMessage,
                                               MinZoom*100, MaxZoom*100);
        }

        private void UpdateLabelNumberMessage()
        {
            InvalidLabelNumberMessage = string.Format(DYMO.WPFCommon.Resources.LocalizationResources.Controls.InvalidLabelNumberMessage,
                                               TotalLabelCount);
        }

        /// <summary>
        /// Fills the same property as UpdateLabelNumberMessage with the same format, only with the
        /// issue count as its bound.
        /// </summary>
        private void UpdateErrorNumberMessage()
        {
            InvalidLabelNumberMessage = string.Format(DYMO.WPFCommon.Resources.LocalizationResources.Controls.InvalidLabelNumberMessage,
                                               TotalLabelErrorCount);
        }

        /// <summary>
        /// Zooms only while either Ctrl key is down. A positive delta, the wheel turned away from
        /// the user, zooms in.
        /// </summary>
        private void CanvasNavigationBar_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                Zoom(e.Delta > 0);
        }

        private void CanvasNavigationBar_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                // Accepts both the numeric keypad and main keyboard plus and minus keys, and
                // ignores any other key.
                if (e.Key == Key.Add || e.Key == Key.OemPlus || e.Key == Key.Subtract || e.Key == Key.OemMinus)
                    Zoom(e.Key == Key.Add || e.Key == Key.OemPlus);
            }
        }

        private void Zoom(bool zoomIn)
        {
           // The stepped value still passes CoerceCurrentZoom, so a preset level outside
           // MinZoom..MaxZoom is rejected and the balloon shows instead.
           CurrentZoom = GetNextZoomPercentage(zoomIn);
        }

        /// <summary>
        /// Inserts the current zoom among the presets when absent, sorts, and returns the neighbour
        /// in the requested direction. At 0.8, the sorted list is 0.1, 0.25, 0.5, 0.8, 1 and so on,
        /// so zooming in gives 1 and zooming out gives 0.5.
        /// </summary>
        private double GetNextZoomPercentage(bool zoomIn)
        {
            List<double> items = new List<double>(_zoomPercentagesD);

            if (!items.Contains(CurrentZoom))
                items.Add(CurrentZoom);

            items.Sort();

            // Always found, since the current value was added above when missing.
            int i = items.IndexOf(CurrentZoom);

            // Clamps at both ends so the lookup below never leaves the list. At index 0 zooming
            // out, i becomes 1 and items[0] comes back. At the last index zooming in, i drops by
            // one and the last item comes back, so the zoom stays put.
            if (i == 0 && !zoomIn)
                i++;
            else if(i == items.Count - 1)
            {
                if (zoomIn)
                    i--;
            }

            return items[zoomIn ? i + 1 : i - 1];
        }

        void CanvasNavigationBar_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateZoomPercentage();
        }
        
        /// <summary>
        /// Public so callers can re-run the fit after layout changes. The None setting does
        /// nothing.
        /// </summary>
        public void UpdateZoomPercentage()
        {
            if (ZoomToFitOnLoad == ZoomRules.None)
                return;

            if (ZoomToFitOnLoad == ZoomRules.ToFitCanvas)
            {
                // Fitting only happens when content overflows on at least one axis, so content
                // that already fits keeps its zoom.
                if (ScrollableWidth > 0 || ScrollableHeight > 0)
                {
                    ZoomToFitCanvas();
                }
            }
            else if (ZoomToFitOnLoad == ZoomRules.Sheet)
            {
                ZoomToFitSheetCanvas();
            }
        }

        /// <summary>
        /// Uses whichever axis overflows more. With ActualWidth 500 and ScrollableWidth 500 against
        /// ScrollableHeight 100, the width ratio is (500 + 500) / 500 = 2, and the zoom becomes 1/2
        /// - 0.1 = 0.4.
        /// </summary>
        private void ZoomToFitCanvas()
        {
            // get maximum scroll
            double maxScroll = Math.Max(ScrollableWidth, ScrollableHeight);

             double percent = 1 ;

            // Also taken when both scrollable amounts are equal.
            if (ScrollableWidth == maxScroll)
            {

                double imaginaryWidth = this.ActualWidth + ScrollableWidth;

                percent = imaginaryWidth / ActualWidth;
            }
            else 
            {

                double imaginaryHeight = this.ActualHeight + ScrollableHeight;
                
                percent = imaginaryHeight / ActualHeight;
            }

            // The result is absolute and goes through coercion. A ratio of 20 yields 0.05 - 0.1 =
            // -0.05, which is below MinZoom, so the zoom stays unchanged and the balloon shows.
            CurrentZoom = (1 / percent) - 0.1;
        }
        
        /// <summary>
        /// Fits the first SheetViewerControl found in the visual tree by width. Nothing happens
        /// when none is found.
        /// </summary>
        private void ZoomToFitSheetCanvas()
        {
            DYMO.WPFCommon.Controls.SheetLabelViewerControl.SheetViewerControl sheetViewer = this.FindVisualChild<DYMO.WPFCommon.Controls.SheetLabelViewerControl.SheetViewerControl>();

            if (sheetViewer != null)
            {
                double width = sheetViewer.ActualWidth;

                double toPaper = 67;

                double zoom = 1.0;

                // 67 is subtracted from the bar's width before dividing by the sheet width. With a
                // bar width of 667 and a sheet width of 800, the zoom is 600 / 800 = 0.75.
                zoom = (this.ActualWidth - toPaper) / width;

                // Keeps the sheet fit between 50% and 100%, so a ratio of 0.3 becomes 0.5 and a
                // ratio of 1.4 becomes 1.0.
                if (zoom < 0.5)
                    zoom = 0.5;
                else if (zoom > 1.0)
                    zoom = 1.0;

                this.CurrentZoom = zoom;
            }
        }


        #endregion
    }

    /// <summary>
    /// Converts between a zoom factor and percent text for the zoom box.
    /// </summary>
    public class ZoomConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Multiplies by 100 and rounds to a whole number, so 1.5 shows as "150%" and 0.333 as
            // "33%". The value must be a boxed double.
            return String.Format("{0:0}%", ((double)value) * 100);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null or empty input falls back to a factor of 1, that is 100%.
            if (value != null && !String.IsNullOrEmpty(value.ToString()))
            {
                try
                {
                    string val = value.ToString();
                    double intVal = 0;
                    // Accepts the text with or without a trailing percent sign, so "150%" and
                    // "150" both give 1.5. Parsing uses the thread's current culture, not the
                    // culture argument.
                    if (val.EndsWith("%"))
                    {
                        intVal = double.Parse(val.TrimEnd('%')) / 100;
                    }
                    else
                    {
                        intVal = double.Parse(val) / 100;
                    }
                    return intVal;
                }
                catch (FormatException)
                {
                    // Unparsable text such as "abc%" also falls back to 1.
                    return 1;
                }
            }
            
            return 1;
        }
    }
}
