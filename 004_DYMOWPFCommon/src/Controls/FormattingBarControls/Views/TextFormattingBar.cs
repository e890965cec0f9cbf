/*
 * A templated control that binds a text formatting model and keeps the editable text of its font
 * size combo box in step with that model. Assigning textFormattingModel makes the model the
 * DataContext, but only once the model has a current object. OnApplyTemplate finds the combo box.
 * Loaded then finds the text box inside it and attaches a key-up handler, which Unloaded removes.
 * A numeric key-up starts an 800 ms DispatcherTimer unless one is already pending, and its tick
 * parses, clamps and writes the size to the model's UIFontSize. The bar also reports whether a
 * focused element belongs to any of its named template parts.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DYMO.CALROREX.Runtime;
using System.Windows.Threading;
using DYMO.WPFCommon.HelperClasses;
using DYMO.WPFCommon.KeyboardShortcuts;
using LocalizationResources = DYMO.WPFCommon.Resources.LocalizationResources;

using DYMO.Common;
using DYMO.WPFCommon.MVVM;



namespace DYMO.WPFCommon.Controls.FormattingBarControls.Views
{
    public class TextFormattingBar : Control
    {
        #region Members  

        /// <summary>
        /// Each change runs OntextFormattingModelChanged, which decides whether the new model
        /// becomes the DataContext.
        /// </summary>
        public static readonly DependencyProperty textFormattingModelProperty = DependencyProperty.Register
                                        ("textFormattingModel", typeof(TextFormattingModel), typeof(TextFormattingBar), new FrameworkPropertyMetadata(OntextFormattingModelChanged));
        private const string Template_URL = "pack://application:,,,/DYMO.WPFCommon;component/ControlTemplates/TextFormattingBarTemplate.xaml";
        /// <summary>
        /// Shared by all instances: the first constructor reads the style from the resource
        /// dictionary, and later instances reuse it.
        /// </summary>
        private static Style _style = null;

        /// <summary>
        /// Assigned in OnApplyTemplate; it stays null when the template has no part of that name
        /// and type.
        /// </summary>
        private DymoComboBox FontSizeComboBox;
        /// <summary>
        /// The text box inside the combo box, found on Loaded; this relies on OnApplyTemplate
        /// having set FontSizeComboBox first.
        /// </summary>
        private TextBox PART_EditableTextBox;

        ShortcutCommands shorcutCMDproperty = null;
        /// <summary>
        /// True while a wait is pending, so further key-ups do not restart it; the 800 ms therefore
        /// counts from the first key-up of a burst, not the last.
        /// </summary>
        bool timerstart = false;

        #endregion

        #region Properties

        public TextFormattingModel textFormattingModel
        {
            get { return (TextFormattingModel)base.GetValue(textFormattingModelProperty); }
            set { base.SetValue(textFormattingModelProperty, value); }
        }

        private static void OntextFormattingModelChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var textformattingbarview = obj as TextFormattingBar;
            // A null model, or one without a current object, is ignored and the previous
            // DataContext stays in place.
            if (textformattingbarview.textFormattingModel != null && textformattingbarview.textFormattingModel.CurrentObject != null)
            {
                textformattingbarview.DataContext = textformattingbarview.textFormattingModel;
            }
        }

        public ShortcutCommands shorcutCMD
        {
            get
            {
                // Created on first access, then kept for the life of the bar.
                if (shorcutCMDproperty == null)
                {
                    shorcutCMDproperty = new ShortcutCommands();
                }
                return shorcutCMDproperty;
            }
        }

        /// <summary>
        /// Replaced by a new timer each time a wait starts, and set to null by stoptimer.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer();
        #endregion

        #region Constructor

        public TextFormattingBar()
        {
            // The template dictionary is loaded only when the static style is still null.
            if (_style == null)
            {
                ResourceDictionary themeDictionary = new ResourceDictionary()
                {
                    //use this for control template from external resource file
                    Source = new Uri(Template_URL)
                };

                _style = themeDictionary["TextFormattingStyle"] as Style;
            }
            this.Style = _style;

            Loaded += TextFormattingBar_Loaded;
            Unloaded += TextFormattingBar_Unloaded;
        }

        private void TextFormattingBar_Loaded(object sender, RoutedEventArgs e)
        {
            // Looked up again on every Loaded, so a bar that is unloaded and then reloaded finds
            // the text box again.
            PART_EditableTextBox = VisualTreeHelpers.FindVisualChild<TextBox>(FontSizeComboBox, "PART_EditableTextBox");

            setHandlerForTextBox();
        }

        private void TextFormattingBar_Unloaded(object sender, RoutedEventArgs e)
        {
            removeHandlerForTextBox();
        }

        #endregion

        #region Override Methods

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            FontSizeComboBox = Template.FindName("FontSizeComboBox", this) as DymoComboBox;
        }

        private void PART_EditableTextBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {

            TextBox editableTextBox = sender as TextBox;

            // The unit is stripped together with its leading space, so "12 " followed by the unit
            // leaves "12" for the numeric test. An empty remainder also passes, so the user can
            // clear the box while typing.
            var unit = " " + LocalizationResources.TextFormattingBar.FontSizeUnit;
            if (Tools.IsNumeric(editableTextBox.Text.Replace(unit, "")) || string.IsNullOrEmpty(editableTextBox.Text.Replace(unit, "")))
            {
                if (timerstart == false)
                {

                    // Any leftover timer is stopped and detached before a fresh one is made, so
                    // only one Tick handler is attached at a time.
                    stoptimer();
                    timer = new DispatcherTimer();
                    timerstart = true;
                    timer.Interval = new TimeSpan(0, 0, 0, 0, 800);
                    timer.Tick += new EventHandler(timer_Tick);
                    timer.Start();
                }
            }
            else
            {
                // Non-numeric text other than the localized autofit label is replaced by the
                // model's default font size; the autofit label itself is left unchanged.
                if (editableTextBox.Text != LocalizationResources.TextFormattingBar.AutofitDisplay)
                    editableTextBox.Text = TextFormattingModel.defaultFontSize.ToString();
            }
        }

        private void setHandlerForTextBox()
        {

            if (PART_EditableTextBox != null)
            {
                //this is to remove handler for scenario when visiblemethod is called more than once for the same object.
                //and when multiple objects are selected
                PART_EditableTextBox.PreviewKeyUp -= new System.Windows.Input.KeyEventHandler(this.PART_EditableTextBox_PreviewKeyUp);
                PART_EditableTextBox.PreviewKeyUp += new System.Windows.Input.KeyEventHandler(this.PART_EditableTextBox_PreviewKeyUp);
            }
        }

        private void removeHandlerForTextBox()
        {
            if (PART_EditableTextBox != null)
            {
                // Detaching on Unloaded pairs with the remove-then-add in setHandlerForTextBox.
                PART_EditableTextBox.PreviewKeyUp -= new System.Windows.Input.KeyEventHandler(this.PART_EditableTextBox_PreviewKeyUp);
            }
        }

        //to handle update of fontsize combobox textbox textchanged
        private void updateFontSizeFromText()
        {
            // Nothing is done before Loaded has found the text box, or while the box is empty.
            if (PART_EditableTextBox == null || string.IsNullOrEmpty(PART_EditableTextBox.Text)) return;
            double val = 0.0;
            // Here the unit is removed without the leading space and the rest is trimmed, so the
            // number parses whether or not a space precedes the unit.
            var fontsize = PART_EditableTextBox.Text.Replace(LocalizationResources.TextFormattingBar.FontSizeUnit, "").Trim();

            // The typed number is converted with Utils.PointsToDip only for the comparisons;
            // UIFontSize receives the number as typed.
            if (double.TryParse(fontsize, out val) && Utils.PointsToDip(val) >= textFormattingModel.minFontSize)
            {
                // With fit mode None, a size that converts to exactly defaultFontSize is not
                // written; with any other fit mode it is. A value equal to the current UIFontSize
                // is skipped either way.
                if (textFormattingModel.fitMode != TextFitMode.None || Utils.PointsToDip(val) != TextFormattingModel.defaultFontSize)
                    if (textFormattingModel.UIFontSize != val)
                    {
                        // Clamped to the range 1 to 1638; for example, typing 2000 stores 1638.
                        textFormattingModel.UIFontSize = Math.Min(1638, Math.Max(1, val)); //set the proper value if out of bound
                    }
            }
        }

        /// <summary>
        /// True when focus is on the bar itself, or on or inside any listed part. Each name goes
        /// through CompareFrameElement, so a name the template lacks is instead looked for among
        /// the focused element's visual ancestors.
        /// </summary>
        internal bool FindControlByInputElement(IInputElement focusElement)
        {
            return focusElement == this ||
                CompareFrameElement(focusElement, "FontSizeComboBox") ||
                CompareFrameElement(focusElement, "chkAutoFit") ||
                CompareFrameElement(focusElement, "HAlignment") ||
                CompareFrameElement(focusElement, "VAlignment") ||
                CompareFrameElement(focusElement, "Bold") ||
                CompareFrameElement(focusElement, "Italic") ||
                CompareFrameElement(focusElement, "Underline") ||
                CompareFrameElement(focusElement, "Box") ||
                CompareFrameElement(focusElement, "ColorToggle") ||
                CompareFrameElement(focusElement, "ColorPopup") ||
                CompareFrameElement(focusElement, "ColorList") ||
                CompareFrameElement(focusElement, "Rotation") || 
                CompareFrameElement(focusElement, "SymbolToggle") ||
                CompareFrameElement(focusElement, "SymbolPopup") ||
                CompareFrameElement(focusElement, "SymbolControl")||
                CompareFrameElement(focusElement, "textVertical")||
                CompareFrameElement(focusElement, "pinButton")||
                CompareFrameElement(focusElement, "CutButton")||
                CompareFrameElement(focusElement, "CopyButton")||
                CompareFrameElement(focusElement, "PasteButton")||
                CompareFrameElement(focusElement, "SerializeButton") ||
                CompareFrameElement(focusElement, "btnSymbol0")||
                CompareFrameElement(focusElement, "btnSymbol1")||
                CompareFrameElement(focusElement, "btnSymbol2")||
                CompareFrameElement(focusElement, "btnSymbol3")||
                CompareFrameElement(focusElement, "btnSymbol4")
                ;
        }

        /// <summary>
        /// Only the font size combo box and the rotation part are returned; any other element
        /// yields null.
        /// </summary>
        internal object GetControlByInputElement(IInputElement focusElement)
        {           
            object targetControl = null;
            String controllerName = String.Empty;

            if (CompareFrameElement(focusElement, "FontSizeComboBox"))
            {
                controllerName = "FontSizeComboBox";
            }
            else if (CompareFrameElement(focusElement, "Rotation"))
            {
                controllerName = "Rotation";
            }

            if (String.IsNullOrEmpty(controllerName) == false)
            {
                targetControl = Template.FindName(controllerName, this);
            }

            return targetControl;
        }

        /// <summary>
        /// Matches when the element is the named part itself or a visual descendant of it. When the
        /// template has no such part, FindVisualParent searches the element's ancestors for that
        /// name instead.
        /// </summary>
        public Boolean CompareFrameElement(IInputElement Comparedcontrol, String controllerName)
        {
            DependencyObject compareObj = Comparedcontrol as DependencyObject;

            Boolean foundOne = false;      
            var controller = Template.FindName(controllerName, this);
            if (controller != null)
            {
                FrameworkElement controllerDependencyObject = controller as FrameworkElement;
                if (Comparedcontrol == controllerDependencyObject)
                {
                    foundOne = true;
                }
                else
                {
                    foundOne = IsVisualChild(compareObj, controllerDependencyObject);
                }
            }
            else
            {
                //if we can't find the object in the Panel, we should try to find in the FormattingBar
                FrameworkElement controllerDependencyObject = VisualTreeHelpers.FindVisualParent(Comparedcontrol as DependencyObject, controllerName);
                if (controllerDependencyObject != null)
                {
                    foundOne = true;
                }
            }

            return foundOne;
        }

        /// <summary>
        /// Walks up with VisualTreeHelper.GetParent until it meets parent (true) or runs out of
        /// parents; the null parent then reaches the first check and gives false.
        /// </summary>
        public bool IsVisualChild(DependencyObject child, DependencyObject parent)
        {
            if (child == null)
            {
                return false;
            }
            DependencyObject Dparent = VisualTreeHelper.GetParent(child);
            if (Dparent == parent)
            {
                return true;
            }
            else
            {
                return IsVisualChild(Dparent, parent);
            }
        }
        #endregion

        #region Commands

        DelegateCommand _clorSelectionChangedCommand;
        public ICommand ColorSelectionChangedCommand
        {
            get
            {
                if (_clorSelectionChangedCommand == null)
                {
                    _clorSelectionChangedCommand = new DelegateCommand(ColorSelectionChanged);
                }
                return _clorSelectionChangedCommand;
            }
        }

        /// <summary>
        /// Closes the Popup that FindVisualChild returns and unchecks ColorToggle, so picking a
        /// colour dismisses the colour picker.
        /// </summary>
        void ColorSelectionChanged()
        {
            Popup popup = VisualTreeHelpers.FindVisualChild<Popup>(this);
            if (popup != null)
            {
                if (popup.IsOpen == true)
                    popup.IsOpen = false;
            }
            ToggleButton togglebutton = VisualTreeHelpers.FindVisualChild<ToggleButton>(this, "ColorToggle");
            if (togglebutton != null)
            {
                togglebutton.IsChecked = false;
            }
        }

        #endregion

        #region HSForSymbol Button

        DelegateCommand<string> _symbolButtonCommand;
        public ICommand SymbolButtonCommand
        {
            get
            {
                if (_symbolButtonCommand == null)
                {
                    _symbolButtonCommand = new DelegateCommand<string>(SymbolButtonPress);
                }
                return _symbolButtonCommand;
            }
        }        

        /// <summary>
        /// The command parameter is passed straight to the model, so textFormattingModel must
        /// already be set.
        /// </summary>
        void SymbolButtonPress(string symbol)
        {
            textFormattingModel.symbolvalue = symbol;
        }

        #endregion

        #region UI Update Handlers

        /// <summary>
        /// The timer fires only once per wait: the tick applies the text, then stoptimer clears
        /// timerstart so the next key-up can start a new wait.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            updateFontSizeFromText();
            stoptimer();
        }

        /// <summary>
        /// Detaches Tick, stops the timer and discards it; a null timer only has timerstart reset.
        /// </summary>
        private void stoptimer()
        {
            timerstart = false;
            if (timer != null)
            {
                timer.Tick -= new EventHandler(timer_Tick);
                timer.Stop();
                timer = null;
            }
        }
        #endregion
    }
}
