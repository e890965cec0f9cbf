/*
 * Edits the current label's orientation and die-cut media type as undoable edit actions, and keeps
 * two zoom levels in step with the settings. Design zoom is either fitted to the scroll viewer,
 * which is stored as 0, or the slider value itself. Checking the fit button computes the fit and
 * stores 0. Unchecking it stores the current slider value. RestoreZoom reads both stored values on
 * load, and interface zoom scales the window content through a LayoutTransform and is saved on
 * every change.
 */
using System;
using System.Windows;
using System.Windows.Media;
using DYMO.CALROREX.Properties;
using DYMO.CALROREX.Runtime;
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
            // A missing template or an unchanged orientation returns before any edit action runs,
            // so nothing reaches the undo stack.
            if (CurrentLabel.LabelTemplate == null || CurrentLabel.LabelTemplate.PaperOrientation == orientation)
                return;
            LabelEditAction.ExecuteLabelEditAction(CurrentLabel, _objEditorUndoStack, delegate
            {
                CurrentLabel.LabelTemplate.PaperOrientation = orientation;
            });
            // Dimensions are recomputed after the edit so the preview and the fit zoom use the new
            // orientation's size.
            CurrentLabel.UpdateTemplateDimensions();
            ObjectEditor_RefreshPreview(false);
            // In fit mode the zoom must follow the label's new size.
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

        /// <summary>
        /// Backing fields for the four workspace-label flags; each setter raises PropertyChanged
        /// even when the value is unchanged.
        /// </summary>
        private bool _isWorkspaceLabelTape, _isWorkspaceLabelLabelWriter, _isWorkspaceLabelContinuous, _isWorkspaceLabelBuiltIn;

        public bool IsWorkspaceLabelTape
        {
            get { return _isWorkspaceLabelTape; }
            set { _isWorkspaceLabelTape = value; OnPropertyChanged("IsWorkspaceLabelTape"); }
        }

        public bool IsWorkspaceLabelLabelWriter
        {
            get { return _isWorkspaceLabelLabelWriter; }
            set { _isWorkspaceLabelLabelWriter = value; OnPropertyChanged("IsWorkspaceLabelLabelWriter"); }
        }

        public bool IsWorkspaceLabelContinuous
        {
            get { return _isWorkspaceLabelContinuous; }
            set { _isWorkspaceLabelContinuous = value; OnPropertyChanged("IsWorkspaceLabelContinuous"); }
        }

        public bool IsWorkspaceLabelBuiltIn
        {
            get { return _isWorkspaceLabelBuiltIn; }
            set { _isWorkspaceLabelBuiltIn = value; OnPropertyChanged("IsWorkspaceLabelBuiltIn"); }
        }

        /// <summary>
        /// Raises the window's PropertyChanged event, declared with the catalogues, only when
        /// something has subscribed.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>The media type buttons follow the die-cut label's media type; other labels have none.</summary>
        private void UpdateMediaTypeControls()
        {
            DieCutLabel label = CurrentLabel.LabelTemplate as DieCutLabel;
            // MediaType is nullable. The buttons are enabled only for a die-cut label with a
            // value; otherwise both are disabled and unchecked.
            bool hasMediaType = label != null && label.MediaType.HasValue;
            mediaTypeDefault.IsEnabled = mediaTypeDurable.IsEnabled = hasMediaType;
            mediaTypeDefault.IsChecked = hasMediaType && label.MediaType == MediaType.Default;
            mediaTypeDurable.IsChecked = hasMediaType && label.MediaType == MediaType.Durable;
        }

        private void MediaType_Checked(object sender, RoutedEventArgs e)
        {
            // Setting IsChecked in UpdateMediaTypeControls raises Checked too; the label's value
            // then already matches, so the check below returns without an edit.
            DieCutLabel label = CurrentLabel == null ? null : CurrentLabel.LabelTemplate as DieCutLabel;
            if (label == null || !label.MediaType.HasValue)
                return;
            // Any sender other than the durable button maps to Default.
            MediaType mediaType = sender == mediaTypeDurable ? MediaType.Durable : MediaType.Default;
            if (label.MediaType == mediaType)
                return;
            LabelEditAction.ExecuteLabelEditAction(CurrentLabel, _objEditorUndoStack, delegate
            {
                label.MediaType = mediaType;
            });
            ObjectEditor_RefreshPreview(false);
        }

        private double GetDesignZoomValue()
        {
            return DesignZoomSlider.Value;
        }

        /// <summary>Sets the design zoom so the whole label shows in the design view.</summary>
        private void ZoomToFit()
        {
            // UpdateLayout forces a layout pass so ActualWidth and ActualHeight match the current
            // template; a zero size leaves the zoom unchanged.
            CurrentLabel.UpdateLayout();
            if (CurrentLabel.ActualWidth <= 0 || CurrentLabel.ActualHeight <= 0)
                return;
            // Example: a 600×400 viewport and a 300×100 label give min(2, 4) = 2, which is then
            // clamped to the slider's range.
            double zoom = Math.Min(DesignScrollViewer.ViewportWidth / CurrentLabel.ActualWidth, DesignScrollViewer.ViewportHeight / CurrentLabel.ActualHeight);
            DesignZoomSlider.Value = Math.Max(DesignZoomSlider.Minimum, Math.Min(DesignZoomSlider.Maximum, zoom));
        }

        private void ZoomToFitButton_Checked(object sender, RoutedEventArgs e)
        {
            ZoomToFit();
            // 0 marks fit mode for RestoreZoom.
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
            // Both axes take the slider value, so 1.25 enlarges the whole window content by a
            // quarter.
            content.LayoutTransform = new ScaleTransform(e.NewValue, e.NewValue);
            Settings.Default.InterfaceZoom = e.NewValue;
        }

        /// <summary>Zooms as stored in the settings (called when the window is loaded).</summary>
        private void RestoreZoom()
        {
            // A non-positive stored value leaves the slider at its default. A non-positive design
            // zoom checks the fit button, whose Checked handler runs ZoomToFit.
            if (Settings.Default.InterfaceZoom > 0)
                InterfaceZoomSlider.Value = Settings.Default.InterfaceZoom;
            if (Settings.Default.DesignZoom > 0)
                DesignZoomSlider.Value = Settings.Default.DesignZoom;
            else
                ZoomToFitButton.IsChecked = true;
        }
    }
}
