/*
 * A property panel for address objects on a label. InitializeEditor copies the object's text
 * colour, background colour and barcode position into two colour combos and three radio buttons,
 * and UpdateProperties writes the controls back onto the object. Both methods leave an object of
 * any other type untouched.
 */
using System.Windows;
using System.Windows.Controls;

using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Interaction logic for AddressObjectPropertyEditor.xaml
    /// </summary>
    public partial class AddressObjectPropertyEditor : UserControl, IObjectPropertyEditor
    {
        public AddressObjectPropertyEditor()
        {
            InitializeComponent();
        }

        public string EditDialogTitle
        {
            get { return Properties.Resources.AddressPropertiesDialogTitle; }
        }

        public int HelpTopicId
        {
            get { return CalrorexHelp.AddressProperties; }
        }

        public UIElement EditorUI
        {
            get { return this; }
        }

        /// <summary>
        /// Always returns null, whether or not the object is an address.
        /// </summary>
        public UIElement InitializeEditor(IObjectPropertyEditDlg propDlg, Runtime.Label labelTemplate, LabelObject labelObject, Rect bounds)
        {
            AddressObject address = labelObject as AddressObject;
            if (address != null)
            {
                TextColorCmb.SelectedColor = address.ForegroundColor;
                BgColorCmb.SelectedColor = address.BackgroundColor;
                // Each radio button is set from its own comparison, so one of the three is checked
                // for these positions; a position other than these three leaves all three
                // unchecked.
                BarcodeSuppressRB.IsChecked = address.BarcodePosition == AddressObject.PostnetBarcodePosition.Suppress;
                BarcodeAboveRB.IsChecked = address.BarcodePosition == AddressObject.PostnetBarcodePosition.AboveAddress;
                BarcodeBelowRB.IsChecked = address.BarcodePosition == AddressObject.PostnetBarcodePosition.BelowAddress;
            }
            return null;
        }

        /// <summary>
        /// Does nothing for address objects.
        /// </summary>
        public void RefreshUI(LabelObject labelObj)
        {
        }

        public bool UpdateProperties(LabelObject labelObj)
        {
            AddressObject address = labelObj as AddressObject;
            if (address != null)
            {
                address.ForegroundColor = TextColorCmb.SelectedColor;
                address.BackgroundColor = BgColorCmb.SelectedColor;
                // Above is tested before Below, so it wins if both were somehow checked. With
                // neither checked, including the all-unchecked case above, the position becomes
                // Suppress.
                if (BarcodeAboveRB.IsChecked == true)
                    address.BarcodePosition = AddressObject.PostnetBarcodePosition.AboveAddress;
                else if (BarcodeBelowRB.IsChecked == true)
                    address.BarcodePosition = AddressObject.PostnetBarcodePosition.BelowAddress;
                else
                    address.BarcodePosition = AddressObject.PostnetBarcodePosition.Suppress;
            }
            // Always true: no control value here can be rejected.
            return true;
        }
    }
}
