/*
 * Editor panel for a CounterObject inside a property dialog. InitializeEditor copies the object's
 * pre/post text, start, increment, width, leading-zero flag, font and colors into the controls and
 * stores the dialog. UpdateProperties later copies the control values back onto a counter object.
 * Text changes and binding validation errors toggle the dialog's OK button through the dialog
 * stored at initialization, and a field holds the font between the font dialog and
 * UpdateProperties.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Interaction logic for CounterPropertiesControl.xaml
    /// </summary>
    public partial class CounterPropertiesControl : System.Windows.Controls.UserControl, IObjectPropertyEditor
    {
        /// <summary>
        /// Counter being edited; null when InitializeEditor received an object that is not a
        /// CounterObject, in which case the controls keep their defaults.
        /// </summary>
        CounterObject   _editObject;
        /// <summary>
        /// Dialog hosting this panel, used only to reach its OK button; null until InitializeEditor
        /// runs.
        /// </summary>
        IObjectPropertyEditDlg  _parent;
        /// <summary>
        /// Stays false until InitializeEditor has filled the controls, so ValidateControls reports
        /// no errors for TextChanged events raised while the controls are being populated.
        /// </summary>
        bool            _initialized;
        /// <summary>
        /// Font chosen so far; the font dialog changes it, and only UpdateProperties writes it to
        /// the counter.
        /// </summary>
        FontInfo        _fontInfo;
        /// <summary>
        /// Not reassigned in the shown code, so ObjectBounds returns an empty Rect and the bounds
        /// argument of InitializeEditor is not stored.
        /// </summary>
        Rect            _bounds = new Rect();

        public CounterPropertiesControl()
        {
            _initialized = false;
            InitializeComponent();
        }

        #region IObjectPropertyEditor Members

        public string  EditDialogTitle
        {
            get 
            { 
                return Properties.Resources.CounterPropertiesDialogTitle;
            }
        }

        public int HelpTopicId
        {
            get 
            { 
                return 1004;
            }
        }

        public LabelObject LabelObject
        {
            get 
            { 
                return _editObject;
            }
        }

        public Rect ObjectBounds 
        {
            get
            {
                return _bounds;
            }
        }

        public UIElement EditorUI
        {
            get
            {
                return this;
            }
        }

        public UIElement InitializeEditor(IObjectPropertyEditDlg propDlg, Runtime.Label labelTemplate, LabelObject labelObject, Rect bounds)
        {
            _parent = propDlg;

            // The as-cast yields null for other object types; the panel then skips filling its
            // controls but still marks itself initialized.
            _editObject = labelObject as CounterObject;
            if (_editObject != null)
            {
                // initialize the controls with the values from the object
                TextBefore.Text = _editObject.PreText;
                TextAfter.Text = _editObject.PostText;
                Start.Text = _editObject.Start.ToString();
                Count.Text = _editObject.Increment.ToString();
                FormatWidth.Text = _editObject.FormatWidth.ToString();
                PrintZeros.IsChecked = _editObject.UseLeadingZeros;

                // Block alignment does not apply to these objects. 
                propDlg.SupportCenterBlockAlignment = false;
                _fontInfo = _editObject.Font;
                BgColorCmb.SelectedColor = _editObject.BackgroundColor;
                TextColorCmb.SelectedColor = _editObject.ForegroundColor;
            }

            _initialized = true;

            return Start;
        }

        public void RefreshUI(LabelObject labelObj)
        {
        }

        public bool UpdateProperties(LabelObject labelObj)
        {
            CounterObject   counterObj = labelObj as CounterObject;

            if (counterObj != null)
            {
                try
                {
                    counterObj.PreText = TextBefore.Text;
                    counterObj.PostText = TextAfter.Text;
                    try
                    {
                        // An empty Start box stores 0. Text that Convert.ToInt32 cannot parse, or
                        // that overflows Int32, throws; the empty catch keeps the counter's
                        // previous Start, and the remaining fields are still applied.
                        if (!string.IsNullOrEmpty(Start.Text))
                            counterObj.Start = Convert.ToInt32(Start.Text);
                        else
                            counterObj.Start = 0;

                    }
                    catch {}

                    try
                    {
                        if (!string.IsNullOrEmpty(Count.Text))
                            counterObj.Increment = Convert.ToInt32(Count.Text);
                        else
                            counterObj.Increment = 0;
                    }
                    catch {}

                    try
                    {
                        // Unlike Start and Increment, an empty width box is not mapped to 0:
                        // Convert.ToInt32 throws on it and the existing FormatWidth is kept.
                        counterObj.FormatWidth = Convert.ToInt32(FormatWidth.Text);
                    }
                    catch {}

                    // A null three-state check leaves UseLeadingZeros unchanged.
                    if (PrintZeros.IsChecked != null)
                        counterObj.UseLeadingZeros = PrintZeros.IsChecked.Value;

                    counterObj.Font = _fontInfo;
                    counterObj.BackgroundColor = BgColorCmb.SelectedColor;
                    counterObj.ForegroundColor = TextColorCmb.SelectedColor;
                }
                catch
                {
                    return false;
                }
            }
        
            // Also reached when labelObj is not a CounterObject, so nothing is changed and true is
            // returned; false comes only from an exception in the outer block.
            return true;
        }

        #endregion

        private void FontBtn_Click(object sender, RoutedEventArgs e)
        {
            _fontInfo = FontDialog.ShowModal(UiUtils.GetLogicalParent<Window>(this), null, _fontInfo, true, true, delegate { CalrorexHelp.Show(1033); });
        }

        private void EnableOKButton(bool  enabled)
        {
            Button  okBtn = null;
            if (_parent != null)
                okBtn = _parent.GetOKButton();

            if (okBtn != null)
                okBtn.IsEnabled = enabled; 
        }

        /// <summary>
        /// Returns true when any of the Start, Count or FormatWidth bindings currently has a
        /// validation error; boxes without a binding are skipped, and before initialization it
        /// always returns false.
        /// </summary>
        private bool  ValidateControls()
        {
            BindingExpression   startBindingExpr;
            BindingExpression   countBindingExpr;
            BindingExpression   widthBindingExpr;
            
            if (_initialized)
            {
                startBindingExpr = Start.GetBindingExpression(TextBox.TextProperty);
                if ((startBindingExpr != null) && startBindingExpr.HasError)
                    return true;

                countBindingExpr = Count.GetBindingExpression(TextBox.TextProperty);
                if ((countBindingExpr != null) && countBindingExpr.HasError)
                    return true;

                widthBindingExpr = FormatWidth.GetBindingExpression(TextBox.TextProperty);
                if ((widthBindingExpr != null) && widthBindingExpr.HasError)
                    return true;
            }
            
            return false;
        }

        private void TextBoxControl_Error(object sender, ValidationErrorEventArgs e)
        {
            EnableOKButton(false);
        }

        private void TextBoxControl_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The OK button is re-enabled only once all three bindings are free of errors, since
            // TextBoxControl_Error disables it on each new error.
            EnableOKButton(!ValidateControls());
        }

        private void Start_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Moves the caret to the end of the existing text when the box gains keyboard focus.
            Start.CaretIndex = Start.Text.Length;
        }
    }
}
