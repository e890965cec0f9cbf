/*
 * Dialog that lets the user choose, separately for width and height, whether objects keep their
 * size, shrink to the smallest or grow to the largest. The constructor enables only the axis a
 * continuous label can vary. The OK handler turns the checked radio buttons into the two
 * ResizeType values, which callers read after the dialog closes with a true result.
 */
using System.Windows;

using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX
{

public partial class ResizeObjectDlg : CalrorexDialog
{
    public enum ResizeType
    {
        NoChange,
        ShrinkToSmallet,
        GrowToLargest
    }

    public ResizeType WidthResizeType { get { return _widthResizeType;  } }
    public ResizeType HeightResizeType { get { return _heightResizeType;  } }

    /// <summary>
    /// Both fields stay NoChange, the enum's zero value, until OK is clicked.
    /// </summary>
    private ResizeType _widthResizeType;
    private ResizeType _heightResizeType;

    protected override void OnHelp( System.EventArgs e )
    {
        CalrorexHelp.Show( 1050 );
    }

    public ResizeObjectDlg( Label label )
    {

        InitializeComponent();

        // For a continuous label only one axis is offered: width in landscape, height otherwise;
        // other labels keep the states InitializeComponent set.
        if ( label is ContinuousLabel )
        {
            if ( label.PaperOrientation == Common.PaperOrientation.Landscape )
            {
                WidthNoChangeRBtn.IsEnabled = true;
                WidthShrinkRBtn.IsEnabled = true;
                WidthGrowRBtn.IsEnabled = true;

                HeightNoChangeRBtn.IsEnabled = false;
                HeightShrinkRBtn.IsEnabled = false;
                HeightGrowRBtn.IsEnabled = false;
            }
            else
            {
                WidthNoChangeRBtn.IsEnabled = false;
                WidthShrinkRBtn.IsEnabled = false;
                WidthGrowRBtn.IsEnabled = false;

                HeightNoChangeRBtn.IsEnabled = true;
                HeightShrinkRBtn.IsEnabled = true;
                HeightGrowRBtn.IsEnabled = true;
            }
        }
    }

    private void OKBtn_Click( object sender, RoutedEventArgs e )
    {
        // IsChecked is a nullable bool, so Equals(true) treats null like unchecked; when neither
        // Shrink nor Grow is checked the result falls back to NoChange.
        if ( WidthShrinkRBtn.IsChecked.Equals( true ) )
            _widthResizeType = ResizeType.ShrinkToSmallet;
        else if ( WidthGrowRBtn.IsChecked.Equals( true ) )
            _widthResizeType = ResizeType.GrowToLargest;
        else
            _widthResizeType = ResizeType.NoChange;

        if ( HeightShrinkRBtn.IsChecked.Equals( true ) )
            _heightResizeType = ResizeType.ShrinkToSmallet;
        else if ( HeightGrowRBtn.IsChecked.Equals( true ) )
            _heightResizeType = ResizeType.GrowToLargest;
        else
            _heightResizeType = ResizeType.NoChange;

        DialogResult = true;
    }
}

}
