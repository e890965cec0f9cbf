using System;
using System.Windows;
using System.Windows.Media;
using DYMO.CALROREX.Properties;
using DYMO.Common;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Label layout and zoom of the main window: orientation, design zoom (zoom to fit follows the
    /// window size; a stored zoom of 0 means fit) and interface zoom (scales the whole window).
    /// </summary>
    public partial class MainWindow
    {
        private void ObjectEditor_SetLabelOrientation(PaperOrientation orientation)
        {
            if (CurrentLabel.LabelTemplate == null || CurrentLabel.LabelTemplate.PaperOrientation == orientation)
                return;
            LabelEditAction.ExecuteLabelEditAction(CurrentLabel, _objEditorUndoStack, delegate
            {
                CurrentLabel.LabelTemplate.PaperOrientation = orientation;
            });
            CurrentLabel.UpdateTemplateDimensions();
            ObjectEditor_RefreshPreview(false);
            if (ZoomToFitButton.IsChecked == true)
                ZoomToFit();
        }

        private void PortraitOrientationMI_Click(object sender, RoutedEventArgs e)
        {
            ObjectEditor_SetLabelOrientation(PaperOrientation.Portrait);
        }

        private void LandscapeOrientationMI_Click(object sender, RoutedEventArgs e)
        {
            ObjectEditor_SetLabelOrientation(PaperOrientation.Landscape);
        }

        private double GetDesignZoomValue()
        {
            return DesignZoomSlider.Value;
        }

        /// <summary>Sets the design zoom so the whole label shows in the design view.</summary>
        private void ZoomToFit()
        {
            CurrentLabel.UpdateLayout();
            if (CurrentLabel.ActualWidth <= 0 || CurrentLabel.ActualHeight <= 0)
                return;
            double zoom = Math.Min(DesignScrollViewer.ViewportWidth / CurrentLabel.ActualWidth, DesignScrollViewer.ViewportHeight / CurrentLabel.ActualHeight);
            DesignZoomSlider.Value = Math.Max(DesignZoomSlider.Minimum, Math.Min(DesignZoomSlider.Maximum, zoom));
        }

        private void ZoomToFitButton_Checked(object sender, RoutedEventArgs e)
        {
            ZoomToFit();
            Settings.Default.DesignZoom = 0.0;
        }

        private void ZoomToFitButton_Unchecked(object sender, RoutedEventArgs e)
        {
            Settings.Default.DesignZoom = DesignZoomSlider.Value;
        }

        private void InterfaceZoomSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            FrameworkElement content = Content as FrameworkElement;
            if (content == null)
                return;
            content.LayoutTransform = new ScaleTransform(e.NewValue, e.NewValue);
            Settings.Default.InterfaceZoom = e.NewValue;
        }

        /// <summary>Zooms as stored in the settings (called when the window is loaded).</summary>
        private void RestoreZoom()
        {
            if (Settings.Default.InterfaceZoom > 0)
                InterfaceZoomSlider.Value = Settings.Default.InterfaceZoom;
            if (Settings.Default.DesignZoom > 0)
                DesignZoomSlider.Value = Settings.Default.DesignZoom;
            else
                ZoomToFitButton.IsChecked = true;
        }
    }
}
