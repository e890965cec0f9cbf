/*
 * Edits the properties of a date/time label object inside a property dialog. InitializeEditor must
 * run first: it keeps the object, copies its font and fills the format list, time check boxes,
 * surrounding text and colour pickers from it. The font button replaces only the kept font copy.
 * UpdateProperties later writes every control value, plus that font, back onto whichever date/time
 * object it is given. Each entry in the format list is a DateFormatRec that supplies its own
 * caption: a resource string, or the current date in that format and in the object's culture.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

using DYMO.Common;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Interaction logic for DateTimePropertiesControl.xaml
    /// </summary>
    public partial class DateTimePropertiesControl : UserControl, IObjectPropertyEditor
    {
        #region Private members

        /// <summary>
        /// Set by InitializeEditor. It stays null when the object passed there is not a
        /// DateTimeObject, and LabelObject then returns null.
        /// </summary>
        private CALROREX.Runtime.DateTimeObject _editObject;
        /// <summary>
        /// Working font for the editor: read from the object in InitializeEditor, replaced by the
        /// font dialog and written back in UpdateProperties.
        /// </summary>
        private CALROREX.Runtime.FontInfo _fontInfo;
        /// <summary>
        /// The bounds argument of InitializeEditor is not stored, so ObjectBounds reports this
        /// default Rect with zero position and size.
        /// </summary>
        private Rect _bounds = new Rect();

        #endregion

		#region Constructor

		public DateTimePropertiesControl()
		{
			this.InitializeComponent();
		}

        #endregion

        #region IObjectPropertyEditor Members

        /// <summary>
        /// Title for the edit properties dialog window
        /// </summary>
        public string EditDialogTitle
        {
            get { return CALROREX.Properties.Resources.DateTimePropertiesDialogTitle; }
        }

        public int HelpTopicId
        {
            get { return 1005; }
        }

        /// <summary>
        /// Label object property editor currently edits
        /// </summary>
        public CALROREX.Runtime.LabelObject LabelObject
        {
            get { return _editObject; }
        }

        public Rect ObjectBounds
        {
            get { return _bounds; }
        }

        public UIElement EditorUI
        {
            get { return this; }
        }

        /// <summary>
        /// Enumerates the enum values whose flags are set in the given value
        /// </summary>
        private IEnumerable<T> GetEnumeration<T>(T values)
        {
            // Because this is an iterator, the enum check runs when enumeration starts, not when
            // the method is called.
            if (!typeof(T).IsSubclassOf(typeof(Enum)))
                throw new Exception("Must be an Enum");

            // The enum value becomes its numeric flags. The int[] cast below needs an enum whose
            // underlying type is int.
            int flags = Convert.ToInt32(values);
            foreach (int value in (int[])Enum.GetValues(typeof(T)))
            {
                // A member is yielded when it shares any bit with the flags. For example, flags 5
                // with members 1, 2 and 4 yields 1 and 4. A member equal to zero is never yielded.
                if ((value & flags) != 0)
                    yield return (T)Enum.ToObject(typeof(T), value);
            }
        }

        /// <summary>
        /// Initialization of the edit dialog box controls
        /// </summary>
        /// <returns>
        /// UI element that will be shown in the UI part of the edit dialog box
        /// after any other label object specific UI element
        /// </returns>
        public UIElement InitializeEditor(IObjectPropertyEditDlg propDlg, 
                                          CALROREX.Runtime.Label labelTemplate, 
                                          CALROREX.Runtime.LabelObject labelObject, 
                                          Rect bounds)
        {
            // For any other object type _editObject is null, all setup is skipped and the controls
            // keep their XAML defaults.
            _editObject = labelObject as CALROREX.Runtime.DateTimeObject;
            if (_editObject != null)
            {
                propDlg.SupportCenterBlockAlignment = false;

                // The object's Font is reassigned only in UpdateProperties, so a font picked in
                // the dialog is applied only when the properties are updated.
                _fontInfo = _editObject.Font;

                // format
                DateFormatCmb.Items.Clear();
                foreach (DateFormat dateFormat in Tools.GetEnumeration<DateFormat>())
                {
                    // Add returns the new item's index. Only the item matching the object's
                    // current format becomes selected, so if none matches, nothing is selected.
                    int i = DateFormatCmb.Items.Add(new DateFormatRec(dateFormat, _editObject.CultureInfo));
                    if (dateFormat == _editObject.Format && i >= 0)
                        DateFormatCmb.SelectedIndex = i;
                }

                // time
                IncludeTimeChk.IsChecked = Use24HourFormatChk.IsEnabled = _editObject.IncludeTime;
                // The 24-hour box shows the stored setting even while it is disabled because time
                // is excluded.
                Use24HourFormatChk.IsChecked = _editObject.Use24HourTime;

                // text
                TextBefore.Text = _editObject.PreText;
                TextAfter.Text = _editObject.PostText;

                propDlg.SupportCenterBlockAlignment = false;

                // bg color
                BgColorCmb.SelectedColor = _editObject.BackgroundColor;

                // fg color
                TextColorCmb.SelectedColor = _editObject.ForegroundColor;
            }
            // Returning null adds no extra element after the dialog's common controls.
            return null;
        }

        /// <summary>
        /// Refresh editor ui from label object.
        /// </summary>
        public void RefreshUI(CALROREX.Runtime.LabelObject labelObj)
        {
        }

        /// <summary>
        /// Update label object properties from the editor UI controls.
        /// </summary>
        public bool UpdateProperties(CALROREX.Runtime.LabelObject labelObj)
        {
            // An object that is not a DateTimeObject is left unchanged and reported as success.
            CALROREX.Runtime.DateTimeObject obj = labelObj as CALROREX.Runtime.DateTimeObject;
            if (obj != null)
            {
                // Any exception, such as reading Value from a check box whose IsChecked is null,
                // makes the method return false. Properties already set before the failure stay
                // changed.
                try
                {
                    // format
                    DateFormatRec dateFormat = (DateFormatRec)DateFormatCmb.SelectedItem;
                    // With nothing selected, the object keeps its previous format.
                    if (dateFormat != null)
                        obj.Format = dateFormat.Format;

                    // time
                    obj.IncludeTime = IncludeTimeChk.IsChecked.Value;
                    // The 24-hour setting is written only while its box is enabled, that is, while
                    // time is included. Unticking Include time therefore keeps the stored 24-hour
                    // value.
                    if (Use24HourFormatChk.IsEnabled)
                        obj.Use24HourTime = Use24HourFormatChk.IsChecked.Value;

                    // text
                    obj.PreText = TextBefore.Text;
                    obj.PostText = TextAfter.Text;

                    // This is either the font chosen in the font dialog or the font read in
                    // InitializeEditor.
                    obj.Font = _fontInfo;

                    // bg color
                    obj.BackgroundColor = BgColorCmb.SelectedColor;

                    // fg color
                    obj.ForegroundColor = TextColorCmb.SelectedColor;
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        private void FontBtn_Click(object sender, RoutedEventArgs e)
        {
            Window owner = UiUtils.GetLogicalParent<Window>(this);
            // The dialog's result replaces the working font. It reaches the object only through
            // UpdateProperties.
            _fontInfo = FontDialog.ShowModal(owner, null, _fontInfo, true, true, delegate { CalrorexHelp.Show(1033); });
        }

        private void IncludeTimeChk_Click(object sender, RoutedEventArgs e)
        {
            // Keeps the 24-hour option usable only while time is included, matching the rule
            // applied in InitializeEditor.
            Use24HourFormatChk.IsEnabled = IncludeTimeChk.IsChecked.Value;
        }


        /// <summary>
        /// Item type for the format combo box. The box displays ToString, and UpdateProperties
        /// reads Format back from the selected item.
        /// </summary>
        internal class DateFormatRec
        {
            private DateFormat _format;
            private System.Globalization.CultureInfo _culture;

            public DateFormatRec(DateFormat format, System.Globalization.CultureInfo culture)
            {
                _format = format;
                _culture = culture;
            }

            public DateFormat Format
            {
                get { return _format; }
            }

            public override string ToString()
            {
                // None and the two system formats get fixed resource captions. Every other format
                // shows the current date rendered in that format and culture as a live example.
                if (_format == DateFormat.None)
                    return CALROREX.Properties.Resources.DateTimePropertiesDialogDateFormatNone;
                else if (_format == DateFormat.LongSystemDate)
                    return CALROREX.Properties.Resources.DateTimePropertiesDialogDateFormatLongSystem;
                else if (_format == DateFormat.ShortSystemDate)
                    return CALROREX.Properties.Resources.DateTimePropertiesDialogDateFormatShortSystem;

                return CALROREX.Runtime.DateTimeObject.DateToString(
                    System.DateTime.Now, _format, _culture);
            }
        }
    }
}
