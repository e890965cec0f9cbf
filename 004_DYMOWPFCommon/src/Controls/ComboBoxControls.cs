/*
 * DymoComboBox is a ComboBox whose template comes from a resource dictionary loaded once and
 * shared by every instance, with extra dependency properties for the template and for behaviour.
 * Setting AllowOpenOnClick attaches or detaches a static mouse handler, so the drop-down opens or
 * closes when the user clicks the control's body. OverrideToolTip goes onto the template's
 * "Placement" grid, both when the template is applied and when the property changes later.
 * DymoReadOnlyComboBox lets the control take focus only while its drop-down is open.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DYMO.WPFCommon.HelperClasses;
using System.Windows.Media;

using DYMO.WPFCommon.MVVM;

namespace DYMO.WPFCommon.Controls
{
    public class DymoComboBox : ComboBox
    {
        /// <summary>
        /// Pack URI of the dictionary that holds the "ComboBoxControlEditableTemplate" template
        /// used by the constructor.
        /// </summary>
        const string STYLE_URI = "pack://application:,,,/DYMO.WPFCommon;component/ControlTemplates/ComboBoxTemplates.xaml";

        #region FIELDS

        public static readonly DependencyProperty ToggleButtonBackgroundProperty = DependencyProperty.Register("ToggleButtonBackground",
                                                                                                                typeof(Brush),
                                                                                                                typeof(DymoComboBox),
                                                                                                                new FrameworkPropertyMetadata(Brushes.Transparent));

        public static readonly DependencyProperty ToggleButtonArrowBrushProperty = DependencyProperty.Register("ToggleButtonArrowBrush",
                                                                                                                typeof(Brush),
                                                                                                                typeof(DymoComboBox),
                                                                                                                new FrameworkPropertyMetadata(Brushes.Black));

        /// <summary>
        /// No default is given, so the value starts as false and no click handler is attached until
        /// it is set to true.
        /// </summary>
        public static readonly DependencyProperty AllowOpenOnClickProperty = DependencyProperty.Register("AllowOpenOnClick",
                                                                                                        typeof(bool),
                                                                                                        typeof(DymoComboBox),
                                                                                                        new FrameworkPropertyMetadata(OnAllowOpenOnClickChanged));


        /// <summary>
        /// Used only by ToString; the default empty string means no suffix is added.
        /// </summary>
        public static readonly DependencyProperty DisplayTextSuffixProperty = DependencyProperty.Register("DisplayTextSuffix",
                                                                                                             typeof(string),
                                                                                                             typeof(DymoComboBox),
                                                                                                             new FrameworkPropertyMetadata(""));

        public static readonly DependencyProperty DefaultToggleButtonVisibilityProperty = DependencyProperty.Register("DefaultToggleButtonVisibility",
                                                                                                              typeof(Visibility),
                                                                                                              typeof(DymoComboBox),
                                                                                                              new FrameworkPropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Without metadata the default is false; nothing in this class reads it, so it is there
        /// for the template or for bindings.
        /// </summary>
        public static readonly DependencyProperty ShowHintUIProperty = DependencyProperty.Register("ShowHintUI", typeof(bool), typeof(DymoComboBox));

        /// <summary>
        /// The default is string.Empty, which OnApplyTemplate treats as "leave the grid's tooltip
        /// alone".
        /// </summary>
        public static readonly DependencyProperty OverrideToolTipProperty = DependencyProperty.Register("OverrideToolTip",
                                                                                                    typeof(string),
                                                                                                    typeof(DymoComboBox),
                                                                                                    new FrameworkPropertyMetadata(string.Empty, OnOverrideTooltipChanged));

        /// <summary>
        /// Static, so the dictionary is parsed on the first construction and then reused by every
        /// DymoComboBox and subclass instance.
        /// </summary>
        static ResourceDictionary _rd = null;
        DelegateCommand _shiftTabCommand;
        /// <summary>
        /// The "Placement" grid from the applied template; it stays null until OnApplyTemplate runs
        /// or when the template has no such element.
        /// </summary>
        private Grid _Placement;

        #endregion

        public DymoComboBox()
        {
            // Loaded lazily on the UI thread; later instances skip the URI load and merge the same
            // dictionary object.
            if (_rd == null)
            {
                _rd = new ResourceDictionary();
                _rd.Source = new Uri(STYLE_URI);
            }

            this.Resources.MergedDictionaries.Add(_rd);

            // The template is looked up from the merged dictionary just added, so the merge must
            // come first or the lookup returns null.
            this.Template = this.Resources["ComboBoxControlEditableTemplate"] as ControlTemplate;
        }

        #region METHODS

        /// <summary>
        /// Example: if base.ToString() returns "Size: 12" and DisplayTextSuffix is "pt", the result
        /// is "Size: 12 pt"; with an empty suffix the base text comes back unchanged.
        /// </summary>
        public override string ToString()
        {
            string suffix = GetValue(DisplayTextSuffixProperty).ToString();
            if (suffix.Equals(""))
                return base.ToString();
            
            return base.ToString() + " " + suffix;
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Created on first read and cached, so bindings always get the same command instance.
        /// </summary>
        public ICommand ShiftTabCommand
        {
            get
            {
                if (_shiftTabCommand == null)
                {
                    _shiftTabCommand = new DelegateCommand(ShiftTab);
                }

                return _shiftTabCommand;
            }
        }

        /// <summary>
        /// Move focus away from the combobox
        /// </summary>
        private void ShiftTab()
        {
            // Asks WPF to move keyboard focus to the element before this combo box in tab order.
            TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Previous);
            request.Wrapped = true;
            this.MoveFocus(request);
        }

        public Brush ToggleButtonBackground
        {
            get { return (Brush)GetValue(ToggleButtonBackgroundProperty); }
            set { SetValue(ToggleButtonBackgroundProperty, value); }
        }

        public Brush ToggleButtonArrowBrush
        {
            get { return (Brush)GetValue(ToggleButtonArrowBrushProperty); }
            set { SetValue(ToggleButtonArrowBrushProperty, value); }
        }

        public bool AllowOpenOnClick
        {
            get { return (bool)GetValue(AllowOpenOnClickProperty); }
            set { SetValue(AllowOpenOnClickProperty, value); }
        }

        /// <summary>
        /// Handlers are added on true and removed on false. Setting true again without a false in
        /// between cannot double-subscribe, because the callback only fires when the value actually
        /// changes.
        /// </summary>
        private static void OnAllowOpenOnClickChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            DymoComboBox dcb = obj as DymoComboBox;
            if ((bool)args.NewValue)
            {
                dcb.PreviewMouseLeftButtonDown += dcb_PreviewMouseLeftButtonDown;
            }
            else
            {
                dcb.PreviewMouseLeftButtonDown -= dcb_PreviewMouseLeftButtonDown;
            }
        }

        /// <summary>
        /// Ignores presses that start in a nested DymoComboBox, leaving them to the inner control.
        /// Presses on the template's toggle named "ToggleButton" are also left alone, so that part
        /// keeps its own opening behaviour. Any other press inside the control flips
        /// IsDropDownOpen. For example, a click on the text area of a closed box opens it.
        /// </summary>
        static void dcb_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DymoComboBox dcb = sender as DymoComboBox;

            if (dcb.IsMouseOver)
            {

                DymoComboBox sentBy = VisualTreeHelpers.FindVisualParent<DymoComboBox>(e.OriginalSource as DependencyObject);
                
                // The handler runs during the tunnelling preview, so an element inside a child
                // DymoComboBox also reaches the outer one; comparing against the sender keeps only
                // presses that belong to this control.
                if (sentBy == null || sentBy != dcb)
                {
                    return;
                }

                ToggleButton tb = VisualTreeHelpers.FindVisualParent<ToggleButton>(e.OriginalSource as DependencyObject);
                if (tb == null || tb.Name != "ToggleButton")
                {
                    dcb.IsDropDownOpen = !dcb.IsDropDownOpen;
                }
            }
        }

        public string DisplayTextSuffix
        {
            get { return (string)GetValue(DisplayTextSuffixProperty); }
            set { SetValue(DisplayTextSuffixProperty, value); }
        }

        public Visibility DefaultToggleButtonVisibility
        {
            get { return (Visibility)GetValue(DefaultToggleButtonVisibilityProperty); }
            set { SetValue(DefaultToggleButtonVisibilityProperty, value); }
        }

        public Boolean ShowHintUI
        {
            get { return (Boolean)GetValue(ShowHintUIProperty); }
            set { SetValue(ShowHintUIProperty, value); }
        }

        public string OverrideToolTip
        {
            get { return (string)GetValue(OverrideToolTipProperty); }
            set { SetValue(OverrideToolTipProperty, value); }
        }

        /// <summary>
        /// Covers changes made after the template is applied. Before that, _Placement is null and
        /// OnApplyTemplate copies the value instead. Unlike OnApplyTemplate, this also copies an
        /// empty string.
        /// </summary>
        static void OnOverrideTooltipChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            DymoComboBox dcb = obj as DymoComboBox;

            if (dcb._Placement != null)
            {
                dcb._Placement.ToolTip = dcb.OverrideToolTip;
            }
        }

        #endregion

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Re-read each time a template is applied, so a replaced template refreshes the cached
            // grid.
            _Placement = Template.FindName("Placement", this) as Grid;

            if (!string.IsNullOrEmpty(OverrideToolTip) && _Placement != null)
            {
                _Placement.ToolTip = OverrideToolTip;
            }
        }
    }

    /// <summary>
    /// Becomes focusable only while the drop-down is open, so tabbing skips it when closed.
    /// </summary>
    public class DymoReadOnlyComboBox : DymoComboBox
    {
        protected override void OnDropDownOpened(EventArgs e)
        {
            base.OnDropDownOpened(e);
            // Focusable has to be true before SetFocusedElement, or the element cannot become the
            // focus scope's focused element.
            this.Focusable = true;

            DependencyObject scope = FocusManager.GetFocusScope(this);
            FocusManager.SetFocusedElement(scope, this);
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);
            this.Focusable = false;

            DependencyObject scope = FocusManager.GetFocusScope(this);
            // Clearing the scope's focused element releases logical focus now that the control can
            // no longer hold it.
            FocusManager.SetFocusedElement(scope, null);
        }
    }
}
