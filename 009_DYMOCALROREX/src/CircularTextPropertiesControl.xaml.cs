/*
 * A property panel for circular text objects. InitializeEditor loads the text, font, display mode
 * and start angle into the controls and returns the text box. UpdateProperties checks the angle
 * before it writes anything back. Between the two calls the font is held in _fontInfo, which the
 * Font button replaces with the dialog's result.
 */
using System.Windows;
using System.Windows.Controls;

using DYMO.Common;
using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Interaction logic for CircularTextPropertiesControl.xaml
    /// </summary>
    public partial class CircularTextPropertiesControl : UserControl, IObjectPropertyEditor
    {
        // The font picked with the Font button; written to the object only in UpdateProperties.
        FontInfo _fontInfo;

        public CircularTextPropertiesControl()
        {
            InitializeComponent();
        }

        public string EditDialogTitle
        {
            get { return Properties.Resources.CircularTextPropertiesDialogTitle; }
        }

        public int HelpTopicId
        {
            get { return CalrorexHelp.CircularTextProperties; }
        }

        public UIElement EditorUI
        {
            get { return this; }
        }

        public UIElement InitializeEditor(IObjectPropertyEditDlg propDlg, Runtime.Label labelTemplate, LabelObject labelObject, Rect bounds)
        {
            CircularTextObject circularText = labelObject as CircularTextObject;
            // Any other object type returns null before any control is touched, so _fontInfo keeps
            // its earlier value.
            if (circularText == null)
                return null;

            TextTB.Text = circularText.Text;
            _fontInfo = circularText.Font;
            ArcTopRB.IsChecked = circularText.Mode == CircularTextObject.DysplayMode.ArcTextTop;
            ArcBottomRB.IsChecked = circularText.Mode == CircularTextObject.DysplayMode.ArcTextBottom;
            CircleRB.IsChecked = circularText.Mode == CircularTextObject.DysplayMode.CircularText;
            // ToString and float.TryParse both use the current culture, so the value survives the
            // round trip. Under a culture with a comma decimal separator, 22.5 shows as "22,5" and
            // parses back as 22.5.
            StartAngleTB.Text = circularText.StartAngle.ToString();
            return TextTB;
        }

        public void RefreshUI(LabelObject labelObj)
        {
        }

        /// <summary>
        /// Returns false, keeping the dialog open, when the start angle is not a number.
        /// </summary>
        public bool UpdateProperties(LabelObject labelObj)
        {
            CircularTextObject circularText = labelObj as CircularTextObject;
            if (circularText != null)
            {
                float startAngle;
                // Text that is not a number, such as "abc" or an empty box, returns false before
                // any property is set, so the object stays as it was. Any number that parses, 400
                // or -30 included, is stored as typed.
                if (!float.TryParse(StartAngleTB.Text, out startAngle))
                {
                    StartAngleTB.Focus();
                    return false;
                }
                circularText.Text = TextTB.Text;
                circularText.Font = _fontInfo;
                circularText.StartAngle = startAngle;
                // ArcBottom is tested first, then Circle. Anything else, including no button
                // checked, becomes ArcTextTop.
                if (ArcBottomRB.IsChecked == true)
                    circularText.Mode = CircularTextObject.DysplayMode.ArcTextBottom;
                else if (CircleRB.IsChecked == true)
                    circularText.Mode = CircularTextObject.DysplayMode.CircularText;
                else
                    circularText.Mode = CircularTextObject.DysplayMode.ArcTextTop;
            }
            // Also true for an object of another type, which is left unchanged.
            return true;
        }

        private void FontButton_Click(object sender, RoutedEventArgs e)
        {
            // The object keeps its old font until UpdateProperties copies _fontInfo onto it. The
            // delegate passed to the dialog shows the font dialog's help topic.
            _fontInfo = FontDialog.ShowModal(UiUtils.GetLogicalParent<Window>(this), null, _fontInfo, true, true, delegate { CalrorexHelp.Show(CalrorexHelp.FontDialog); });
        }
    }
}
