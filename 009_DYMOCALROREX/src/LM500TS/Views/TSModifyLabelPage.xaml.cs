/*
 * A page that keeps its three barcode size buttons in step with its view model: the constructor
 * subscribes to the view model's size change event, and the handler checks the button matching the
 * new size.
 */
using System.Windows;
using System.Windows.Controls;

using DYMO.WPFCommon.Controls;

using DYMO.CALROREX.LM500TS.ViewModels;

using DYMO.CALROREX.Runtime.TS;


namespace DYMO.CALROREX.LM500TS.Views
{
    /// <summary>
    /// Interaction logic for TSModifyLabelPage.xaml
    /// </summary>
    public partial class TSModifyLabelPage : Page
    {
        public TSModifyLabelPage()
        {
            // The markup must set DataContext to a TSModifyLabelPageViewModel, because the next
            // statement casts it and subscribes, and would throw on null.
            InitializeComponent();
          (this.DataContext as TSModifyLabelPageViewModel).BarcodeSizeChanged += new BarcodeSizeChangedHandler(TSModifyLabelPage_BarcodeSizeChanged);

        }

        void TSModifyLabelPage_BarcodeSizeChanged(TsBarcodeSize size)
        {
            // A size outside these three cases leaves every button as it is.
            switch (size)
            {
                case TsBarcodeSize.small:
                    smallBarcode.IsChecked = true;
                    break;
                case TsBarcodeSize.medium:
                    mediumBarcode.IsChecked = true;
                    break;
                    case TsBarcodeSize.large:
                        largeBarcode.IsChecked = true;
                        break;

            }
        }
    }
}
