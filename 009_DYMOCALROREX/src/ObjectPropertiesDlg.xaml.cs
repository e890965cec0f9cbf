/*
 * Shows a modal editor for one label object, covering text layout, editor-specific general
 * settings and an Advanced tab with name, mirroring, rotation, position, size, and cell padding
 * and length mode. InitDlg keeps a reference to the real object and a clone, fills the controls
 * from the object and its pixel bounds, then asks ObjectPropertyEditorClassFactory for an editor
 * and adds that editor's UI to the dialog. Live control changes go only into the clone so the
 * editor's sample can redraw. OK writes the text, editor and advanced settings to the real object
 * in that order, and sets DialogResult only when all three succeed. Per-box change flags decide
 * whether a measurement box is parsed or the stored value is kept.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

using DYMO.CALROREX.Runtime;
using DYMO.Common;
using static DYMO.CALROREX.Runtime.CellLayoutManager;
using DYMO.WPFCommon;
using MessageBox = System.Windows.MessageBox;
using TextAlignment = DYMO.CALROREX.Runtime.TextAlignment;
using Thickness = DYMO.CALROREX.Runtime.Thickness;
using Orientation = DYMO.CALROREX.Runtime.CellLayoutManager.Orientation;

namespace DYMO.CALROREX
{
    /// <summary>
    /// This is the dialog for setting label object properties.
    /// </summary>
    public partial class ObjectPropertiesDlg : CalrorexDialog, IObjectPropertyEditDlg
    {
        #region Members ( Local )

        /// <summary>
        /// Property editor chosen for the object by the factory; it stays null when the factory
        /// returns none, and the preview handlers, OK and OnHelp check it before use.
        /// </summary>
        IObjectPropertyEditor _editor = null;

        /// <summary>
        /// The object being edited; OKBtn_Click writes the dialog's values into it through
        /// UpdateTextProps, the editor and UpdateAdvancedProps.
        /// </summary>
        LabelObject _labelObject = null;
        /// <summary>
        /// Copy taken in InitDlg that receives the live text and editor changes for the sample
        /// preview, so preview edits are not applied to _labelObject.
        /// </summary>
        LabelObject _cloneLabelObject = null;
        /// <summary>
        /// Object bounds in pixels at 96 per inch; when empty, RefreshAdvancedPropCtrls collapses
        /// the Advanced tab. OK passes this field by ref to UpdateAdvancedProps, which replaces it
        /// with the entered rectangle.
        /// </summary>
        Rect _objectBounds = Rect.Empty;
        PreviewLabelTemplateElement _currentLabel = null;
        /// <summary>
        /// Layout cell holding the object; null with the four-argument constructor, which hides the
        /// cell area and makes UpdateAdvancedProps apply position and size directly.
        /// </summary>
        Cell _cell = null;
        /// <summary>
        /// With no parent cell, a fixed cell's length follows the paper orientation instead of the
        /// parent's subcell orientation.
        /// </summary>
        Cell _parentCell = null;

        /// <summary>
        /// Set by the padding boxes' TextChanged handlers and cleared after the boxes are filled.
        /// While a flag is false, UpdateAdvancedProps keeps the cell's current margin instead of
        /// parsing the formatted text back, so an untouched value is not rounded by the display
        /// format, e.g. 0.3333" shown as 0.33".
        /// </summary>
        private bool _isLeftPaddingChanged = false;
        private bool _isRightPaddingChanged = false;
        private bool _isTopPaddingChanged = false;
        private bool _isBottomPaddingChanged = false;

        /// <summary>
        /// Same scheme for the position and size boxes, which are read only when the cell length
        /// mode is Fixed or there is no cell.
        /// </summary>
        private bool _isLeftPosChanged = false;
        private bool _isTopPosChanged = false;
        private bool _isWidthChanged = false;
        private bool _isHeightChanged = false;

        #endregion

        #region Private Methods

        /// <summary>
        /// Only one code exists; GetErrorMessage maps it to the message text.
        /// </summary>
        private enum ErrorCode
        {
            InvalidDataEntry,
        }

        #endregion

        /// <summary>
        /// Edits an object that is not inside a layout cell.
        /// </summary>
        public ObjectPropertiesDlg(Window owner, PreviewLabelTemplateElement currentLabel, LabelObject labelObject, Rect bounds)
        {
            InitDlg(owner, currentLabel, labelObject, bounds, null, null);
        }

        /// <summary>
        /// Passes the cell and its parent on, so the cell padding and length mode controls are
        /// shown.
        /// </summary>
        public ObjectPropertiesDlg(Window owner, PreviewLabelTemplateElement currentLabel, LabelObject labelObject, Rect bounds, Cell cell, Cell parentCell)
        {
            InitDlg(owner, currentLabel, labelObject, bounds, cell, parentCell);
        }

        public System.Windows.Rect ObjectBounds
        {
            get { return _objectBounds; }
            // When the object is present and the bounds are not empty, assigning new bounds
            // refills the Advanced controls and clears all change flags. Values typed before the
            // assignment are then replaced by the new values.
            set
            {
                _objectBounds = value;
                RefreshAdvancedPropCtrls(_currentLabel, _labelObject, _objectBounds, _cell);
            }       
        }

        /// <summary>
        /// Called by both constructors. The order matters: the text and Advanced controls are
        /// filled while _editor is still null, so any preview handler reached during that filling
        /// does nothing. The editor is created last and its sample is refreshed from the clone.
        /// </summary>
        protected virtual void InitDlg(Window owner, PreviewLabelTemplateElement currentLabel, LabelObject labelObject, Rect bounds, Cell cell, Cell parentCell)
        {
            // assign owner
            this.Owner = owner;

            // initialize UI
            InitializeComponent();

            _labelObject = labelObject;
            
            // Clone is called on labelObject, so a null object throws here; the clone becomes the
            // preview target for all later control changes.
            _cloneLabelObject = (LabelObject)labelObject.Clone();
            _currentLabel = currentLabel;
            _objectBounds = bounds;
            _cell = cell;
            _parentCell = parentCell;
                        
            // Refresh ui for text props
            RefreshTextPropCtrls(_labelObject as TextBasedObject);

            // Refresh ui for advance props
            RefreshAdvancedPropCtrls(_currentLabel, _labelObject, _objectBounds, _cell);

            // Stays null when there is no editor or the editor returns no control, and focus then
            // falls back to GeneralPropsTab.
            UIElement firstEditorUI = null;

            // Retreive ObjectPropertyEditor
            _editor = ObjectPropertyEditorClassFactory.CreatePropertyEditor(labelObject);

            // Without an editor the dialog keeps its default title and shows no editor UI, and
            // only the text and Advanced settings are applied on OK.
            if (_editor != null)
            {
                // Set title
                base.Title = _editor.EditDialogTitle;

                // Initialize Editor
                firstEditorUI = _editor.InitializeEditor(this, _currentLabel.LabelTemplate, labelObject, bounds);

                // Insert Edit UI
                UIElement editorUI = _editor.EditorUI;
                ClientArea.Children.Add(editorUI);

                // Last step: update sample text and layout
                _editor.RefreshUI(_cloneLabelObject);
            }

            // Set initial focus
            if (firstEditorUI != null)
            {
                // Focus goes to the control that InitializeEditor returned.
                firstEditorUI.Focus();
            }
            else
            {
                // Nothing to handle, set focus to the first tab item
                GeneralPropsTab.Focus();
            }


            // Rotation is disabled for lines, arrows and shapes
            if (labelObject is ShapeObject)
            {
                // Disabling only greys the group out; the rotation radios still show the stored
                // value, and UpdateAdvancedProps still writes it back on OK.
                ObjectRotationGroup.IsEnabled = false;
            }
            
        }

        /// <summary>
        /// get object property editor
        /// </summary>
        public IObjectPropertyEditor Editor
        {
            // Null when the factory found no editor for the object.
            get
            {
                return _editor;
            }
        }

        /// <summary>
        /// Refresh text property UI controls
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private UIElement RefreshTextPropCtrls(TextBasedObject obj)
        {
            // Returns TextFitModeCmb when the text area is shown and null otherwise; InitDlg does
            // not use the result.
            UIElement firstRostVisibleComp = null;
            // Non-text objects arrive here as null from the as-cast in InitDlg, and the whole text
            // area is then collapsed.
            if (obj != null)
            {
                TextPropsArea.Visibility = Visibility.Visible;

                //sizingMode Ctrls 
                TextFitModeCmb.SelectedItem = TextFitModeEnum.Default[obj.FitMode];

                // When vertical, the centre radio is checked and the other horizontal choices are
                // disabled, matching VerticalizedChk_Click; the alignment switch below still runs
                // afterwards.
                VerticalizedChk.IsChecked = obj.Verticalized;
                // IsChecked is a nullable bool, so Equals(true) treats both false and null as
                // unchecked.
                if (VerticalizedChk.IsChecked.Equals( true ))
                {
                    HorzAlignCenterRB.IsChecked = true;
                    HorzAlignLeftRB.IsEnabled   = false;
                    HorzAlignRightRB.IsEnabled  = false;
                    HorzAlignCenterBlockRB.IsEnabled = false;
                }
                else
                {
                    HorzAlignLeftRB.IsEnabled   = true;
                    HorzAlignRightRB.IsEnabled  = true;
                    // Center-block is re-enabled only when SupportCenterBlockAlignment allows it;
                    // otherwise its enabled state is left as it was.
                    if (SupportCenterBlockAlignment)
                    {
                        HorzAlignCenterBlockRB.IsEnabled = true;
                    }
                }

                // An alignment value without a matching case leaves the radios unchanged.
                switch (obj.HorizontalAlignment)
                {
                    case TextAlignment.Left:
                        HorzAlignLeftRB.IsChecked = true;
                        break;
                    case TextAlignment.Center:
                        HorzAlignCenterRB.IsChecked = true;
                        break;
                    case TextAlignment.Right:
                        HorzAlignRightRB.IsChecked = true;
                        break;
                    case TextAlignment.CenterBlock:
                        HorzAlignCenterBlockRB.IsChecked = true;
                        break;
                }

                switch (obj.VerticalAlignment)
                {
                    case TextVerticalAlignment.Top:
                        VertAlignTopRB.IsChecked = true;
                        break;
                    case TextVerticalAlignment.Middle:
                        VertAlignMiddleRB.IsChecked = true;
                        break;
                    case TextVerticalAlignment.Bottom:
                        VertAlignBottomRB.IsChecked = true;
                        break;
                }
                firstRostVisibleComp = TextFitModeCmb;
            }
            else
            {
                TextPropsArea.Visibility = Visibility.Collapsed;
            }
            return firstRostVisibleComp;
        }

        /// <summary>
        /// Refresh advanced properties ui control's content
        /// </summary>
        /// <param name="currentLabel"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        private UIElement RefreshAdvancedPropCtrls(PreviewLabelTemplateElement currentLabel, LabelObject obj, Rect bounds, Cell cell)
        {
            // Fills the Advanced tab from the object, its pixel bounds and the cell, converting
            // pixels to inches or centimetres for display. Returns ReferenceNameTB as the first
            // control, or null when the tab is collapsed.
            UIElement firstVisibleComp = null;
            // Both a non-null object and non-empty bounds are needed; otherwise the tab is hidden
            // and nothing else runs, including the flag reset.
            if (obj != null && !bounds.IsEmpty)
            {
                AdvancedPropsTab.Visibility = Visibility.Visible;

                //Reference name
                ReferenceNameTB.Text = obj.Name;

                // Mirror
                MirrorChk.IsChecked = obj.IsMirrored;

                // Rotation
                switch( obj.Rotation )
                {
                    case WidgetRotation.Rotation0:
                        RotationNoneRB.IsChecked = true;
                        break;
                    case WidgetRotation.Rotation90:
                        Rotation90RB.IsChecked = true;
                        break;
                    case WidgetRotation.Rotation180:
                        Rotation180RB.IsChecked = true;
                        break;
                    case WidgetRotation.Rotation270:
                        Rotation270RB.IsChecked = true;
                        break;
                }
                
                //Unit
                LeftPosTB.IsEnabled   = true;
                // All four boxes start enabled here; the cell length mode handlers can disable
                // some of them again.
                TopPosTB.IsEnabled    = true;
                WidthTB.IsEnabled     = true;
                HeightTB.IsEnabled    = true;

                // dpi holds pixels per display unit: 96 per inch, or 96 / 2.54 ≈ 37.8 per
                // centimetre when the Metric setting is chosen.
                double dpi = 96;
                string unit = "\"";

                // The unit setting is read here at fill time, and UpdateAdvancedProps reads it
                // again when parsing the boxes.
                if (Properties.Settings.Default.MeasurementUnits == MeasureUnits.Metric)
                {
                    // 2.54 cm equal 1 inch = 96 pixel
                    dpi = dpi / 2.54f;
                    unit = " cm";
                }

                // Example: a left edge of 192 px shows as 2.00" in inches, or 192 / 37.8 ≈ 5.08 cm
                // in metric; {0:N} applies the current culture's number format.
                LeftPosTB.Text = string.Format("{0:N}" + unit, bounds.Left/dpi);
                TopPosTB.Text = string.Format("{0:N}" + unit, bounds.Top/dpi);
                WidthTB.Text = string.Format("{0:N}" + unit, bounds.Width/dpi);
                HeightTB.Text = string.Format("{0:N}" + unit, bounds.Height/dpi);

                //Cell    
                if(cell != null)
                {
                    CellPropsArea.Visibility = Visibility.Visible;

                    // Cell margins are stored in pixels and shown in the same unit as the position
                    // boxes.
                    LeftPaddingTB.Text   = string.Format("{0:N}" + unit, cell.ObjectMargin.Left/dpi);
                    TopPaddingTB.Text    = string.Format("{0:N}" + unit, cell.ObjectMargin.Top/dpi);
                    RightPaddingTB.Text  = string.Format("{0:N}" + unit, cell.ObjectMargin.Right/dpi);
                    BottomPaddingTB.Text = string.Format("{0:N}" + unit, cell.ObjectMargin.Bottom/dpi);

                    // Defaults to Auto when there is no label or the template is not a
                    // ContinuousLabel.
                    LabelLengthMode continuousLabelMode = LabelLengthMode.Auto;
                    if (_currentLabel != null)
                    {
                        ContinuousLabel continuousLabel = _currentLabel.LabelTemplate as ContinuousLabel;
                        if (continuousLabel != null)
                        {
                            continuousLabelMode = continuousLabel.ContinuousLabelMode;
                        }
                    }

                    // Only the radio matching the continuous label's length mode stays enabled, so
                    // at most one of Auto and Star can be chosen; FixedCellModeRB is not touched
                    // here.
                    AutoCellModeRB.IsEnabled = continuousLabelMode == LabelLengthMode.Auto;
                    StarCellModeRB.IsEnabled = continuousLabelMode == LabelLengthMode.Fixed;

                    // Auto and Star cells are both shown through whichever of those two radios
                    // matches the label's mode. For example, a Star cell on an Auto label shows
                    // Auto checked, while Fixed keeps its own radio.
                    switch (cell.LengthMode)
                    {
                        case LengthMode.Auto:
                            if (continuousLabelMode == LabelLengthMode.Auto)
                            {
                                AutoCellModeRB.IsChecked = true;
                            }
                            else
                            {
                                StarCellModeRB.IsChecked = true;
                            }
                            break;
                        case LengthMode.Fixed:
                            FixedCellModeRB.IsChecked = true;
                            break;
                        case LengthMode.Star:
                            if (continuousLabelMode == LabelLengthMode.Auto)
                            {
                                AutoCellModeRB.IsChecked = true;
                            }
                            else
                            {
                                StarCellModeRB.IsChecked = true;
                            }
                            break;
                    }
                }
                else
                {
                    CellPropsArea.Visibility = Visibility.Collapsed;
                }

                // Filling the boxes above changed their text, so the flags are cleared afterwards
                // and only later edits count as changes.
                ResetPropertyChangedFlags();

                firstVisibleComp = ReferenceNameTB;
            }
            else
            {
                AdvancedPropsTab.Visibility = Visibility.Collapsed;
            }

            return firstVisibleComp;
        }

        /// <summary>
        /// Get msg based on error code, msgs might contain varaible
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private string GetErrorMessage(ErrorCode errorCode)
        {
            // Any code without a case gives an empty string, which ShowErrorMessage treats as
            // nothing to show.
            string errorMsg = string.Empty;
            switch (errorCode)
            {
                case ErrorCode.InvalidDataEntry:
                    errorMsg = "Invalid data entry.";
                    break;
            }
            return errorMsg;
        }

        /// <summary>
        /// Show error msg
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="msgBoxImage"> icon type</param>
        private void ShowErrorMessage(ErrorCode errorCode, MessageBoxImage msgBoxImage)
        {
            string errorMsg = GetErrorMessage(errorCode);

            if (!string.IsNullOrEmpty(errorMsg))
            {
                // The message box is owned by this dialog, so it stays in front of it until
                // dismissed.
                MessageBox.Show(this, errorMsg, "DYMO Label", MessageBoxButton.OK, msgBoxImage);
            }
        }   

        /// <summary>
        /// Update text sizing mode/vertical/alignment properties
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool UpdateTextProps(TextBasedObject obj)
        {
            if (obj != null)
            {
                // FitMode is left as it is when the selection is not a TextFitModeInfo.
                TextFitModeInfo info = TextFitModeCmb.SelectedItem as TextFitModeInfo;
                if (info != null)
                {
                    obj.FitMode = info.TextFitMode;
                }
                else
                {
                    // do not update no specific text fit mode was selected                    
                }

                // Unchecked and indeterminate both map to not vertical.
                obj.Verticalized = VerticalizedChk.IsChecked.Equals( true );

                // The first checked radio wins; if none is checked, the alignment is left
                // unchanged. The vertical alignment below follows the same rule.
                if (HorzAlignLeftRB.IsChecked.Equals( true ))
                {
                    obj.HorizontalAlignment = TextAlignment.Left;
                }
                else if (HorzAlignCenterRB.IsChecked.Equals( true ))
                {
                    obj.HorizontalAlignment = TextAlignment.Center;
                }
                else if (HorzAlignRightRB.IsChecked.Equals( true ))
                {
                    obj.HorizontalAlignment = TextAlignment.Right;
                }
                else if (HorzAlignCenterBlockRB.IsChecked.Equals( true ))
                {
                    obj.HorizontalAlignment = TextAlignment.CenterBlock;
                }

                if (VertAlignTopRB.IsChecked.Equals( true ))
                {
                    obj.VerticalAlignment = TextVerticalAlignment.Top;
                }
                else if (VertAlignMiddleRB.IsChecked.Equals( true ))
                {
                    obj.VerticalAlignment = TextVerticalAlignment.Middle;
                }
                else if (VertAlignBottomRB.IsChecked.Equals( true ))
                {
                    obj.VerticalAlignment = TextVerticalAlignment.Bottom;
                }
            }
            // Always returns true, so OKBtn_Click never stops at this step; a null object is
            // simply skipped.
            return true;
        }

        /// <summary>
        /// Update object name/mirrored status/cell padding/sizingmode properties.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool UpdateAdvancedProps(LabelObject obj, ref Rect bounds, Cell cell)
        {
            // The four paddings are read in the order left, right, top, bottom, and the first box
            // that fails to convert gets focus and an error before false is returned. Example:
            // with only the left box edited, left is parsed, and right, top and bottom come from
            // the current margin.
            double leftPadding = 0;
            double rightPadding = 0;
            double topPadding = 0;
            double bottomPadding = 0;

            // cell padding      
            if (cell != null)
            {
                //Padding
                try
                {
                    // Tools.MeasurementToPixel converts at 96 pixels per inch using the unit
                    // setting; any exception it raises is reported as an invalid entry by the
                    // catch below.
                    if (_isLeftPaddingChanged)
                    {
                        leftPadding = Tools.MeasurementToPixel(LeftPaddingTB.Text, 96, Properties.Settings.Default.MeasurementUnits);
                    }
                    else
                    {
                        leftPadding = cell.ObjectMargin.Left;
                    }
                }
                catch
                {
                    // Focus moves to the failing box before the message is shown, and the dialog
                    // stays open because OK stops when this method returns false.
                    LeftPaddingTB.Focus();
                    ShowErrorMessage(ErrorCode.InvalidDataEntry, MessageBoxImage.Asterisk);
                    return false;
                }
                try
                {
                    if (_isRightPaddingChanged)
                    {
                        rightPadding = Tools.MeasurementToPixel(RightPaddingTB.Text, 96, Properties.Settings.Default.MeasurementUnits);
                    }
                    else
                    {
                        rightPadding = cell.ObjectMargin.Right;
                    }
                }
                catch
                {
                    RightPaddingTB.Focus();
                    ShowErrorMessage(ErrorCode.InvalidDataEntry, MessageBoxImage.Asterisk);
                    return false;
                }
                try
                {
                    if (_isTopPaddingChanged)
                    {
                        topPadding = Tools.MeasurementToPixel(TopPaddingTB.Text, 96, Properties.Settings.Default.MeasurementUnits);
                    }
                    else
                    {
                        topPadding = cell.ObjectMargin.Top;
                    }
                }
                catch
                {
                    TopPaddingTB.Focus();
                    ShowErrorMessage(ErrorCode.InvalidDataEntry, MessageBoxImage.Asterisk);
                    return false;
                }
                try
                {
                    if (_isBottomPaddingChanged)
                    {
                        bottomPadding = Tools.MeasurementToPixel(BottomPaddingTB.Text, 96, Properties.Settings.Default.MeasurementUnits);
                    }
                    else
                    {
                        bottomPadding = cell.ObjectMargin.Bottom;
                    }
                }
                catch
                {
                    BottomPaddingTB.Focus();
                    ShowErrorMessage(ErrorCode.InvalidDataEntry, MessageBoxImage.Asterisk);
                    return false;
                }

                // The margin is set only after all four values are read, so a failed box leaves
                // the cell's margin unchanged. Thickness here is the runtime type imported by the
                // alias, not the WPF one.
                cell.ObjectMargin = new Thickness(leftPadding, topPadding, rightPadding, bottomPadding);

                //Cell Length   
                if (AutoCellModeRB.IsChecked.Equals( true ))
                {
                    // If none of the three radios is checked, the cell's length mode stays as it
                    // was.
                    cell.LengthMode = LengthMode.Auto;
                }
                else if (FixedCellModeRB.IsChecked.Equals( true ))
                {
                    cell.LengthMode = LengthMode.Fixed;
                }
                else if (StarCellModeRB.IsChecked.Equals( true ))
                {
                    cell.LengthMode = LengthMode.Star;
                    // A Star cell takes the object's width as its length; bounds is still the
                    // rectangle from before this call, because _objectBounds is replaced only
                    // further down.
                    cell.Length = bounds.Width;
                }
            }     

            // Cell changes above are already applied when a later step here fails and returns
            // false.
            if (obj != null)
            {
                // Basic 
                obj.Name = ReferenceNameTB.Text;

                // IsSubclassOf is false for TextBasedObject itself, so the mirror flag is written
                // only for types derived from it; other objects keep their mirror setting.
                if (obj.GetType().IsSubclassOf(typeof(TextBasedObject)))
                {
                    obj.IsMirrored = MirrorChk.IsChecked.Equals( true );
                }

                // Rotation
                if( RotationNoneRB.IsChecked.Equals( true ) )
                {
                    // If no rotation radio is checked, Rotation keeps its value.
                    obj.Rotation = WidgetRotation.Rotation0;
                }
                else if( Rotation90RB.IsChecked.Equals( true ) )
                {
                    obj.Rotation = WidgetRotation.Rotation90;
                }
                else if( Rotation180RB.IsChecked.Equals( true ) )
                {
                    obj.Rotation = WidgetRotation.Rotation180;
                }
                else if( Rotation270RB.IsChecked.Equals( true ) )
                {
                    obj.Rotation = WidgetRotation.Rotation270;
                }                

                // Left, Top, Width, Height
                bool isCellModeFixed = true;
                // Without a cell, position and size are always applied. Auto and Star cells skip
                // the whole block below, so _objectBounds and the object's size are not changed
                // for them.
                if (cell != null)
                {
                    isCellModeFixed = (cell.LengthMode == LengthMode.Fixed);
                }

                if (isCellModeFixed)
                {
                    double left;
                    try
                    {
                        if (_isLeftPosChanged)
                        {
                            // Negative results are clamped to 0, e.g. an entry converting to -48
                            // px becomes 0. Unchanged boxes reuse the stored bounds without
                            // re-parsing; Top, Width and Height below follow the same pattern.
                            left = Math.Max(0, Tools.MeasurementToPixel(LeftPosTB.Text, 96, Properties.Settings.Default.MeasurementUnits));
                        }
                        else
                        {
                            left = bounds.Left;
                        }
                    }
                    catch
                    {
                        LeftPosTB.Focus();
                        ShowErrorMessage(ErrorCode.InvalidDataEntry, MessageBoxImage.Asterisk);
                        return false;
                    }

                    double top;
                    try
                    {
                        if (_isTopPosChanged)
                        {
                            top = Math.Max(0, Tools.MeasurementToPixel(TopPosTB.Text, 96, Properties.Settings.Default.MeasurementUnits));
                        }
                        else
                        {
                            top = bounds.Top;
                        }
                    }
                    catch
                    {
                        TopPosTB.Focus();
                        ShowErrorMessage(ErrorCode.InvalidDataEntry, MessageBoxImage.Asterisk);
                        return false;
                    }

                    double width;
                    try
                    {
                        if (_isWidthChanged)
                        {
                            width = Math.Max(0, Tools.MeasurementToPixel(WidthTB.Text, 96, Properties.Settings.Default.MeasurementUnits));
                        }
                        else
                        {
                            width = bounds.Width;
                        }
                    }
                    catch
                    {
                        WidthTB.Focus();
                        ShowErrorMessage(ErrorCode.InvalidDataEntry, MessageBoxImage.Asterisk);
                        return false;
                    }

                    double height;
                    try
                    {
                        if (_isHeightChanged)
                        {
                            height = Math.Max(0, Tools.MeasurementToPixel(HeightTB.Text, 96, Properties.Settings.Default.MeasurementUnits));
                        }
                        else
                        {
                            height = bounds.Height;
                        }
                    }
                    catch
                    {
                        HeightTB.Focus();
                        ShowErrorMessage(ErrorCode.InvalidDataEntry, MessageBoxImage.Asterisk);
                        return false;
                    }

                    // This writes straight to the field that OK passed by ref as bounds, so the
                    // caller sees the new rectangle.
                    _objectBounds = new Rect(left, top, width, height);

                    // A Fixed cell's length takes the width when the parent's subcells are
                    // vertical, and the height otherwise. Without a parent it takes the width in
                    // portrait and the height in other orientations. Example: a 288 × 96 px object
                    // on a portrait label without a parent gets length 288.
                    if (cell != null && cell.LengthMode == LengthMode.Fixed)
                    {
                        if (_parentCell != null)
                        {
                            if (_parentCell.SubcellsOrientation == Orientation.Vertical)
                            {
                                cell.Length = width;
                            }
                            else
                            {
                                cell.Length = height;
                            }
                        }
                        else
                        {                            
                            if (_currentLabel.LabelTemplate.PaperOrientation == PaperOrientation.Portrait)
                            {
                                cell.Length = width;
                            }
                            else
                            {
                                cell.Length = height;
                            }
                        }
                    }
                    // Resizes the dialog's own object through the label element after any cell
                    // length update above.
                    _currentLabel.ResizeLabelObject( _labelObject, _objectBounds );
                }
            }

            // Returns true even when obj is null, after any cell changes have been written.
            return true;
        }

        #region Event Handlers

        /// <summary>
        /// Applies the text, editor and Advanced settings in that order and stops at the first
        /// false, so changes made by earlier steps stay on the object. DialogResult is set to true
        /// only after all three succeed.
        /// </summary>
        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            // text prop
            if (UpdateTextProps(_labelObject as TextBasedObject) == false)
            {
                return;
            }
            // general properties
            if (_editor != null && _editor.UpdateProperties(_labelObject) == false)
            {
                return;
            }
            // advanced properties
            if (UpdateAdvancedProps(_labelObject, ref _objectBounds, _cell) == false)
            {
                return;
            }

            DialogResult = true;
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // No Update method runs here, so the values in the controls are not written to the
            // object.
            DialogResult = false;
        }

        /// <summary>
        /// This is the preview path shared by the text handlers: copy the controls into the clone,
        /// let the editor apply its own fields to the clone, then redraw the sample from it.
        /// Nothing happens until the editor exists.
        /// </summary>
        private void TextFitModeCmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(_editor != null)
            {
                // The as-cast gives null for a non-text clone, so only the editor's own fields are
                // applied in that case.
                UpdateTextProps(_cloneLabelObject as TextBasedObject);
                
                //Update new text to the sample
                _editor.UpdateProperties(_cloneLabelObject);

                _editor.RefreshUI(_cloneLabelObject);
            }
        }        

        private void VerticalizedChk_Click(object sender, RoutedEventArgs e)
        {
            // This applies the same centring rule as RefreshTextPropCtrls when the user toggles
            // vertical text.
            if (VerticalizedChk.IsChecked.Equals( true ))
            {
                HorzAlignCenterRB.IsChecked      = true;
                HorzAlignLeftRB.IsEnabled        = false;
                HorzAlignRightRB.IsEnabled       = false;
                HorzAlignCenterBlockRB.IsEnabled = false;
            }
            else
            {
                HorzAlignLeftRB.IsEnabled   = true;
                HorzAlignRightRB.IsEnabled  = true;
                if (SupportCenterBlockAlignment)
                {
                    HorzAlignCenterBlockRB.IsEnabled  = true;
                }
            }
            
            // Runs after the radios were adjusted, so the preview reads the forced centre
            // alignment.
            if(_editor != null)
            {
                UpdateTextProps(_cloneLabelObject as TextBasedObject);

                //update new text to the sample
                _editor.UpdateProperties(_cloneLabelObject);

                _editor.RefreshUI(_cloneLabelObject);
            }
        }

        /// <summary>
        /// Each alignment radio refreshes the preview from the clone the same way; UpdateTextProps
        /// reads whichever radios are checked at that moment.
        /// </summary>
        private void HorzAlignLeftRB_Checked(object sender, RoutedEventArgs e)
        {
            if (_editor != null)
            {
                UpdateTextProps(_cloneLabelObject as TextBasedObject);
                _editor.UpdateProperties(_cloneLabelObject);
                _editor.RefreshUI(_cloneLabelObject);
            }
        }

        private void HorzAlignCenterRB_Checked(object sender, RoutedEventArgs e)
        {
            if (_editor != null)
            {
                UpdateTextProps(_cloneLabelObject as TextBasedObject);
                _editor.UpdateProperties(_cloneLabelObject);
                _editor.RefreshUI(_cloneLabelObject);
            }
        }

        private void HorzAlignRightRB_Checked(object sender, RoutedEventArgs e)
        {
            if (_editor != null)
            {         
                UpdateTextProps(_cloneLabelObject as TextBasedObject);
                _editor.UpdateProperties(_cloneLabelObject);
                _editor.RefreshUI(_cloneLabelObject);
            }
        }

        private void HorzAlignCenterBlockRB_Checked(object sender, RoutedEventArgs e)
        {
            if (_editor != null)
            {
                UpdateTextProps(_cloneLabelObject as TextBasedObject);
                _editor.UpdateProperties(_cloneLabelObject);
                _editor.RefreshUI(_cloneLabelObject);
            }
        }

        private void VertAlignTopRB_Checked(object sender, RoutedEventArgs e)
        {
            if (_editor != null)
            {
                UpdateTextProps(_cloneLabelObject as TextBasedObject);
                _editor.UpdateProperties(_cloneLabelObject);
                _editor.RefreshUI(_cloneLabelObject);
            }
        }

        private void VertAlignMiddleRB_Checked(object sender, RoutedEventArgs e)
        {
            if (_editor != null)
            {
                UpdateTextProps(_cloneLabelObject as TextBasedObject);
                _editor.UpdateProperties(_cloneLabelObject);
                _editor.RefreshUI(_cloneLabelObject);
            }
        }

        private void VertAlignBottomRB_Checked(object sender, RoutedEventArgs e)
        {
            if (_editor != null)
            {
                UpdateTextProps(_cloneLabelObject as TextBasedObject);
                _editor.UpdateProperties(_cloneLabelObject);
                _editor.RefreshUI(_cloneLabelObject);
            }
        }

        private void LeftPosTB_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        private void TopPosTB_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        private void WidthTB_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        private void HeightTB_GotFocus(object sender, RoutedEventArgs e)
        {
        }      

        void HelpBtn_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("Help not available at this time");
        }
        #endregion

        #region IObjectPropertyEditDlg members

        /// <summary>
        /// Returns the associated OK button control.
        /// </summary>
        /// <returns> The OK button control. </returns>
        public Button GetOKButton()
        {
            // Gives code that holds the dialog as IObjectPropertyEditDlg direct access to the
            // button controls.
            return OKBtn;
        }
        
        /// <summary>
        /// Returns the associated Cancel button control.
        /// </summary>
        ///<returns>The Cancel button control.</returns>
        public Button GetCancelButton()
        {
            return CancelBtn;
        }

        #region Member ( Advanced Property )

        /// <summary>
        /// Defaults to true, so the initial text refresh may enable the center-block radio. The
        /// setter enables or disables that radio at once, and the refresh and the vertical toggle
        /// check the flag before re-enabling it.
        /// </summary>
        private bool _supportCenterBlockAlignment = true;
        public bool SupportCenterBlockAlignment
        {
            get { return _supportCenterBlockAlignment; }
            set 
            { 
                _supportCenterBlockAlignment = value;
                if (_supportCenterBlockAlignment == true)
                {
                    HorzAlignCenterBlockRB.IsEnabled = true;
                }
                else
                {
                    HorzAlignCenterBlockRB.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Setting this only shows or hides the vertical checkbox; UpdateTextProps still reads the
        /// box's checked state on OK.
        /// </summary>
        private bool _supportVerticalText = true;
        public bool SupportVerticalText
        {
            get { return _supportVerticalText; }
            set 
            {
                _supportVerticalText = value;
                if (_supportVerticalText == true)
                {
                    VerticalizedChk.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    VerticalizedChk.Visibility = System.Windows.Visibility.Collapsed;
                }
            }            
        }

        /// <summary>
        /// Hiding the mirror checkbox does not stop UpdateAdvancedProps from writing its checked
        /// state to text-derived objects.
        /// </summary>
        private bool _supportMirroredOutput = true;
        public bool SupportMirroredOutput
        {
            get { return _supportMirroredOutput; }
            set 
            { 
                _supportMirroredOutput = value;
                if (_supportMirroredOutput == true)
                {
                    MirrorChk.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    MirrorChk.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Returns the controls themselves, so callers can change their visibility or state
        /// directly.
        /// </summary>
        public TabItem GetAdvancePropTab()
        {
            return AdvancedPropsTab;
        }

        public CheckBox GetMirroredCheckBox()
        {
            return MirrorChk;
        }
       
        #endregion
        #endregion

        /// <summary>
        /// Call CALROREX help system 
        /// </summary>  
        /// <param name="e"></param>
        protected override void OnHelp(EventArgs e)
        {
            // The Advanced tab uses a fixed help context, and every other tab uses the editor's
            // topic when there is an editor, or the base dialog help otherwise.
            if (PropertiesTC.SelectedItem != AdvancedPropsTab && _editor == null)
            {
                base.OnHelp(e);
                return;
            }
            // The guard above ensures _editor is non-null whenever a tab other than Advanced is
            // selected at this point.
            int contextId = PropertiesTC.SelectedItem == AdvancedPropsTab ? 1001 : _editor.HelpTopicId;
            CalrorexHelp.Show( contextId );
        }

        /// <summary>
        /// Auto mode locks all four position and size boxes, matching UpdateAdvancedProps, which
        /// applies them only for Fixed cells or when there is no cell.
        /// </summary>
        private void AutoCellModeRB_Checked(object sender, RoutedEventArgs e)
        {            
            LeftPosTB.IsEnabled   = false;
            TopPosTB.IsEnabled    = false;
            WidthTB.IsEnabled     = false;
            HeightTB.IsEnabled    = false;
        }

        /// <summary>
        /// Only width and height can be edited in Fixed mode, since UpdateAdvancedProps uses one of
        /// them as the cell length.
        /// </summary>
        private void FixedCellModeRB_Checked(object sender, RoutedEventArgs e)
        {            
            LeftPosTB.IsEnabled = false;
            TopPosTB.IsEnabled  = false;
            WidthTB.IsEnabled   = true;
            HeightTB.IsEnabled  = true;
        }

        /// <summary>
        /// Star mode locks all four boxes like Auto; the cell length then comes from the current
        /// width in UpdateAdvancedProps.
        /// </summary>
        private void StarCellModeRB_Checked(object sender, RoutedEventArgs e)
        {
            LeftPosTB.IsEnabled   = false;
            TopPosTB.IsEnabled    = false;
            WidthTB.IsEnabled     = false;
            HeightTB.IsEnabled    = false;
        }

        /// <summary>
        /// Clears all eight flags; in this class only RefreshAdvancedPropCtrls calls it.
        /// </summary>
        private void ResetPropertyChangedFlags()
        {
            _isLeftPaddingChanged = false;
            _isRightPaddingChanged = false;
            _isTopPaddingChanged = false;
            _isBottomPaddingChanged = false;

            _isLeftPosChanged = false;
            _isTopPosChanged = false;
            _isWidthChanged = false;
            _isHeightChanged = false;
        }

        /// <summary>
        /// Any text change, even one that restores the original text, marks the box as edited, so
        /// its text is parsed on OK.
        /// </summary>
        private void LeftPaddingTB_TextChanged(object sender, TextChangedEventArgs e)
        {
            _isLeftPaddingChanged = true;
        }

        private void RightPaddingTB_TextChanged(object sender, TextChangedEventArgs e)
        {
            _isRightPaddingChanged = true;
        }

        private void TopPaddingTB_TextChanged(object sender, TextChangedEventArgs e)
        {
            _isTopPaddingChanged = true;
        }

        private void BottomPaddingTB_TextChanged(object sender, TextChangedEventArgs e)
        {
            _isBottomPaddingChanged = true;
        }

        private void LeftPosTB_TextChanged(object sender, TextChangedEventArgs e)
        {
            _isLeftPosChanged = true;
        }

        private void TopPosTB_TextChanged(object sender, TextChangedEventArgs e)
        {
            _isTopPosChanged = true;
        }

        private void WidthTB_TextChanged(object sender, TextChangedEventArgs e)
        {
            _isWidthChanged = true;
        }

        private void HeightTB_TextChanged(object sender, TextChangedEventArgs e)
        {
            _isHeightChanged = true;
        }
    }
}
