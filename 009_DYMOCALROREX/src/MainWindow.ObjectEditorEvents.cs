/*
 * Handles mouse and toolbar interaction with label objects in the designer window. A press on an
 * edit frame selects objects, using z-order to choose between overlapping frames, and can arm
 * in-place text editing. Move and resize events then preview the drag inside the printable area,
 * and the release commits the change and pushes one undo action. Shared fields carry state through
 * that press, drag and release: two flags record whether a drag happened, one action holds the
 * undo snapshot taken at the first drag event, and one layout record waits for a click without a
 * drag. Helpers switch the text formatting controls on and off as a pair, add new objects at a
 * cascading point, and size images by their aspect ratio.
 */
using System;
using System.Linq;
using System.Xml.XPath;
using System.Windows;
using System.Net.Sockets;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Resources;
using System.Windows.Media.Imaging;
using System.Security.Permissions;

using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon;
using DYMO.Common;


namespace DYMO.CALROREX
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged, IComponentConnector
    {
        #region Member variables

        /// <summary>
        /// Set by the first move event of a drag and cleared on mouse down or once the release has
        /// committed the move. While it is set, the release commits a move and does not open the
        /// in-place editor.
        /// </summary>
        private bool _selObjMoved;
        /// <summary>
        /// Resize counterpart of _selObjMoved, with the same lifetime. Move and resize are checked
        /// separately on release, so both can be committed by one release.
        /// </summary>
        private bool _selObjResized;
        /// <summary>
        /// Undo action for the current drag, or null between drags. It is created at the first move
        /// or resize event, so its undo snapshot holds the template before any preview change. On
        /// release its redo snapshot is saved, it is pushed onto the undo stack and the field is
        /// reset to null.
        /// </summary>
        private LabelEditAction _mouseEditAction;
        /// <summary>
        /// Layout of the object pressed with the left button and no Ctrl key. It is set in
        /// ObjectEditor_MouseDown and consumed on release, where it opens the in-place editor only
        /// if no move or resize happened in between.
        /// </summary>
        private LayoutInfo _inplaceEditLayoutInfo; 

        #endregion

        #region ObjectEditor event handlers

        // Enables text object settings on the toolbar
        private void ObjectEditor_EnableTextToolbar()
        {
            // Font Editor
            SetupFontFamilyComboBoxBindings();
            // Each enable step has a matching disable step with the same delegate in
            // ObjectEditor_DisableTextToolbar. Because += adds a subscription on every call,
            // enabling twice without disabling in between would attach every handler twice. A -=
            // removes one matching subscription, since delegates to the same method on the same
            // instance compare equal.
            this.FontSizeComboBox.IsEnabled = true;
            this.FontSizeComboBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ObjectEditor_FontSizeComboBox_SelectionChanged);
            this.FontSizeComboBox.KeyDown += new System.Windows.Input.KeyEventHandler(this.ObjectEditor_FontSizeComboBox_KeyDown);
            this.FontSizeComboBox.KeyUp += new System.Windows.Input.KeyEventHandler(this.ObjectEditor_FontSizeComboBox_KeyUp);
            this.FormatFontSizeMenuItem.IsEnabled = true;
            this.FormatFontSizeMenuItem.Click += new System.Windows.RoutedEventHandler(this.InplaceEditor_FormatFontSizeMenuItem_Click);
            this.FormatFontSizeMenuItem.SubmenuOpened += new System.Windows.RoutedEventHandler(this.InplaceEditor_FormatFontSizeMenuItem_SubmenuOpened);
            // The menu is also hooked through its ItemContainerGenerator status, which WPF raises
            // once the submenu's item containers have been generated.
            this.FormatFontSizeMenuItem.ItemContainerGenerator.StatusChanged += new EventHandler(this.InplaceEditor_FormatFontSizeMenuItemContainerGenerator_StatusChanged);
            this.DecreaseFontSizeToolbarButton.IsEnabled = true;
            this.DecreaseFontSizeToolbarButton.Click += new System.Windows.RoutedEventHandler(this.DecreaseFontSizeToolbarButton_Click);
            this.IncreaseFontSizeToolbarButton.IsEnabled = true;
            this.IncreaseFontSizeToolbarButton.Click += new System.Windows.RoutedEventHandler(this.IncreaseFontSizeToolbarButton_Click);
            this.FontFamilyComboBox.IsEnabled = true;
            this.FontFamilyComboBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ObjectEditor_FontFamilyComboBox_SelectionChanged);
            this.FormatFontFamilyMenuItem.IsEnabled = true;
            this.FormatFontFamilyMenuItem.Click += new System.Windows.RoutedEventHandler(this.InplaceEditor_FormatFontFamilyMenuItem_Click);

            // Text Fit Editor
            this.TextFitComboBox.IsEnabled = true;
            // Text fit follows the same pattern as font size: a combo box, a Format menu item with
            // a click handler, and submenu open and generator status hooks.
            this.TextFitComboBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ObjectEditor_TextFitComboBox_SelectionChanged);
            this.FormatTextFitModeMenuItem.IsEnabled = true;
            this.FormatTextFitModeMenuItem.Click += new System.Windows.RoutedEventHandler(InplaceEditor_TextFitModeMenuItem_Click);
            this.FormatTextFitModeMenuItem.SubmenuOpened += new System.Windows.RoutedEventHandler(this.ObjectEditor_TextFitModeMenuItem_SubmenuOpened);
            this.FormatTextFitModeMenuItem.ItemContainerGenerator.StatusChanged += new EventHandler(this.ObjectEditor_TextFitModeMenuItemContainerGenerator_StatusChanged);
             
            // Bold Editor
            this.BoldButton.IsEnabled = true;
            // Bold, italic and underline each handle Checked and Unchecked separately. Their three
            // Format menu items share ObjectEditor_MenuItemToggleIsChecked.
            this.BoldButton.Checked += new System.Windows.RoutedEventHandler(this.ObjectEditor_Bold_Checked);
            this.BoldButton.Unchecked += new System.Windows.RoutedEventHandler(this.ObjectEditor_Bold_Unchecked);
            this.FormatBoldMenuItem.IsEnabled = true;
            this.FormatBoldMenuItem.Click += new System.Windows.RoutedEventHandler(this.ObjectEditor_MenuItemToggleIsChecked);
            
            // Italic Editor
            this.ItalicButton.IsEnabled = true;
            this.ItalicButton.Checked += new System.Windows.RoutedEventHandler(this.ObjectEditor_Italic_Checked);
            this.ItalicButton.Unchecked += new System.Windows.RoutedEventHandler(this.ObjectEditor_Italic_Unchecked);
            this.FormatItalicMenuItem.IsEnabled = true;
            this.FormatItalicMenuItem.Click += new System.Windows.RoutedEventHandler(this.ObjectEditor_MenuItemToggleIsChecked);
            
            // Underline Editor
            this.UnderlineButton.IsEnabled = true;
            this.UnderlineButton.Checked += new System.Windows.RoutedEventHandler(this.ObjectEditor_Underline_Checked);
            this.UnderlineButton.Unchecked += new System.Windows.RoutedEventHandler(this.ObjectEditor_Underline_Unchecked);
            this.FormatUnderlineMenuItem.IsEnabled = true;
            this.FormatUnderlineMenuItem.Click += new System.Windows.RoutedEventHandler(this.ObjectEditor_MenuItemToggleIsChecked);

            // Horizontal Alignment Editor
            this.HorizAlignToolbarMenuItem.IsEnabled = true;
            // All four horizontal buttons route Checked to one handler and have no Unchecked
            // handler, which makes them behave like radio choices. Their menu items share
            // ObjectEditor_MenuItemRadioBtnSelected. The parent toolbar menu item is only enabled
            // and gets no handler.
            this.HorizAlignLeftButton.IsEnabled = true;
            this.HorizAlignLeftButton.Checked += new System.Windows.RoutedEventHandler(this.ObjectEditor_TextHorizontalAlignButton_Checked);
            this.FormatHorizAlignLeftMenuItem.IsEnabled = true;
            this.FormatHorizAlignLeftMenuItem.Click += new System.Windows.RoutedEventHandler(this.ObjectEditor_MenuItemRadioBtnSelected);
            this.HorizAlignCenterButton.IsEnabled = true;
            this.HorizAlignCenterButton.Checked += new System.Windows.RoutedEventHandler(this.ObjectEditor_TextHorizontalAlignButton_Checked);
            this.FormatHorizAlignCenterMenuItem.IsEnabled = true;
            this.FormatHorizAlignCenterMenuItem.Click += new System.Windows.RoutedEventHandler(this.ObjectEditor_MenuItemRadioBtnSelected);
            this.HorizAlignRightButton.IsEnabled = true;
            this.HorizAlignRightButton.Checked += new System.Windows.RoutedEventHandler(this.ObjectEditor_TextHorizontalAlignButton_Checked);
            this.FormatHorizAlignRightMenuItem.IsEnabled = true;
            this.FormatHorizAlignRightMenuItem.Click += new System.Windows.RoutedEventHandler(this.ObjectEditor_MenuItemRadioBtnSelected);
            this.HorizAlignCenterBlockButton.IsEnabled = true;
            this.HorizAlignCenterBlockButton.Checked += new System.Windows.RoutedEventHandler(this.ObjectEditor_TextHorizontalAlignButton_Checked);
            this.FormatHorizAlignCenterBlockMenuItem.IsEnabled = true;
            this.FormatHorizAlignCenterBlockMenuItem.Click += new System.Windows.RoutedEventHandler(this.ObjectEditor_MenuItemRadioBtnSelected);

            // Vertical Alignment Editor
            this.VertAlignToolbarMenuItem.IsEnabled = true;
            // The vertical alignment group is wired the same way as the horizontal group, with
            // three choices and the same shared menu handler.
            this.VertAlignTopButton.IsEnabled = true;
            this.VertAlignTopButton.Checked += new System.Windows.RoutedEventHandler(this.ObjectEditor_TextVerticalAlignButton_Checked);
            this.FormatVertAlignTopMenuItem.IsEnabled = true;
            this.FormatVertAlignTopMenuItem.Click += new System.Windows.RoutedEventHandler(this.ObjectEditor_MenuItemRadioBtnSelected);
            this.VertAlignMiddleButton.IsEnabled = true;
            this.VertAlignMiddleButton.Checked += new System.Windows.RoutedEventHandler(this.ObjectEditor_TextVerticalAlignButton_Checked);
            this.FormatVertAlignMiddleMenuItem.IsEnabled = true;
            this.FormatVertAlignMiddleMenuItem.Click += new System.Windows.RoutedEventHandler(this.ObjectEditor_MenuItemRadioBtnSelected);
            this.VertAlignBottomButton.IsEnabled = true;
            this.VertAlignBottomButton.Checked += new System.Windows.RoutedEventHandler(this.ObjectEditor_TextVerticalAlignButton_Checked);
            this.FormatVertAlignBottomMenuItem.IsEnabled = true;
            this.FormatVertAlignBottomMenuItem.Click += new System.Windows.RoutedEventHandler(this.ObjectEditor_MenuItemRadioBtnSelected);
        }

        // Disables text object settings on the toolbar
        private void ObjectEditor_DisableTextToolbar()
        {
            // Font Editor
            this.FontSizeComboBox.IsEnabled = false;
            // Detaching in the same order as attaching keeps the two methods easy to compare line
            // by line. Removing a handler that was never attached is a no-op, so calling this
            // before any enable does no harm. SetupFontFamilyComboBoxBindings, called on enable,
            // has no counterpart here.
            this.FontSizeComboBox.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(this.ObjectEditor_FontSizeComboBox_SelectionChanged);
            this.FontSizeComboBox.KeyDown -= new System.Windows.Input.KeyEventHandler(this.ObjectEditor_FontSizeComboBox_KeyDown);
            this.FontSizeComboBox.KeyUp -= new System.Windows.Input.KeyEventHandler(this.ObjectEditor_FontSizeComboBox_KeyUp);
            this.FormatFontSizeMenuItem.IsEnabled = false;
            this.FormatFontSizeMenuItem.Click -= new System.Windows.RoutedEventHandler(this.InplaceEditor_FormatFontSizeMenuItem_Click);
            this.FormatFontSizeMenuItem.SubmenuOpened -= new System.Windows.RoutedEventHandler(this.InplaceEditor_FormatFontSizeMenuItem_SubmenuOpened);
            this.FormatFontSizeMenuItem.ItemContainerGenerator.StatusChanged -= new EventHandler(this.InplaceEditor_FormatFontSizeMenuItemContainerGenerator_StatusChanged);
            this.DecreaseFontSizeToolbarButton.IsEnabled = false;
            this.DecreaseFontSizeToolbarButton.Click -= new System.Windows.RoutedEventHandler(this.DecreaseFontSizeToolbarButton_Click);
            this.IncreaseFontSizeToolbarButton.IsEnabled = false;
            this.IncreaseFontSizeToolbarButton.Click -= new System.Windows.RoutedEventHandler(this.IncreaseFontSizeToolbarButton_Click);
            this.FontFamilyComboBox.IsEnabled = false;
            this.FontFamilyComboBox.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(this.ObjectEditor_FontFamilyComboBox_SelectionChanged);
            this.FormatFontFamilyMenuItem.IsEnabled = false;
            this.FormatFontFamilyMenuItem.Click -= new System.Windows.RoutedEventHandler(this.InplaceEditor_FormatFontFamilyMenuItem_Click);

            // Text Fit Editor
            this.TextFitComboBox.IsEnabled = false;
            this.TextFitComboBox.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(this.ObjectEditor_TextFitComboBox_SelectionChanged);
            this.FormatTextFitModeMenuItem.IsEnabled = false;
            this.FormatTextFitModeMenuItem.Click -= new System.Windows.RoutedEventHandler(InplaceEditor_TextFitModeMenuItem_Click);
            this.FormatTextFitModeMenuItem.SubmenuOpened -= new System.Windows.RoutedEventHandler(this.ObjectEditor_TextFitModeMenuItem_SubmenuOpened);
            this.FormatTextFitModeMenuItem.ItemContainerGenerator.StatusChanged -= new EventHandler(this.ObjectEditor_TextFitModeMenuItemContainerGenerator_StatusChanged);

            // Bold Editor
            this.BoldButton.IsEnabled = false;
            this.BoldButton.Checked -= new System.Windows.RoutedEventHandler(this.ObjectEditor_Bold_Checked);
            this.BoldButton.Unchecked -= new System.Windows.RoutedEventHandler(this.ObjectEditor_Bold_Unchecked);
            this.FormatBoldMenuItem.IsEnabled = false;
            this.FormatBoldMenuItem.Click -= new System.Windows.RoutedEventHandler(this.ObjectEditor_MenuItemToggleIsChecked);
            
            // Italic Editor
            this.ItalicButton.IsEnabled = false;
            this.ItalicButton.Checked -= new System.Windows.RoutedEventHandler(this.ObjectEditor_Italic_Checked);
            this.ItalicButton.Unchecked -= new System.Windows.RoutedEventHandler(this.ObjectEditor_Italic_Unchecked);
            this.FormatItalicMenuItem.IsEnabled = false;
            this.FormatItalicMenuItem.Click -= new System.Windows.RoutedEventHandler(this.ObjectEditor_MenuItemToggleIsChecked);

            // Underline Editor
            this.UnderlineButton.IsEnabled = false;
            this.UnderlineButton.Checked -= new System.Windows.RoutedEventHandler(this.ObjectEditor_Underline_Checked);
            this.UnderlineButton.Unchecked -= new System.Windows.RoutedEventHandler(this.ObjectEditor_Underline_Unchecked);
            this.FormatUnderlineMenuItem.IsEnabled = false;
            this.FormatUnderlineMenuItem.Click -= new System.Windows.RoutedEventHandler(this.ObjectEditor_MenuItemToggleIsChecked);

            // Horizontal Alignment Editor
            this.HorizAlignToolbarMenuItem.IsEnabled = false;
            this.HorizAlignLeftButton.IsEnabled = false;
            this.HorizAlignLeftButton.Checked -= new System.Windows.RoutedEventHandler(this.ObjectEditor_TextHorizontalAlignButton_Checked);
            this.FormatHorizAlignLeftMenuItem.IsEnabled = false;
            this.FormatHorizAlignLeftMenuItem.Click -= new System.Windows.RoutedEventHandler(this.ObjectEditor_MenuItemRadioBtnSelected);
            this.HorizAlignCenterButton.IsEnabled = false;
            this.HorizAlignCenterButton.Checked -= new System.Windows.RoutedEventHandler(this.ObjectEditor_TextHorizontalAlignButton_Checked);
            this.FormatHorizAlignCenterMenuItem.IsEnabled = false;
            this.FormatHorizAlignCenterMenuItem.Click -= new System.Windows.RoutedEventHandler(this.ObjectEditor_MenuItemRadioBtnSelected);
            this.HorizAlignRightButton.IsEnabled = false;
            this.HorizAlignRightButton.Checked -= new System.Windows.RoutedEventHandler(this.ObjectEditor_TextHorizontalAlignButton_Checked);
            this.FormatHorizAlignRightMenuItem.IsEnabled = false;
            this.FormatHorizAlignRightMenuItem.Click -= new System.Windows.RoutedEventHandler(this.ObjectEditor_MenuItemRadioBtnSelected);
            this.HorizAlignCenterBlockButton.IsEnabled = false;
            this.HorizAlignCenterBlockButton.Checked -= new System.Windows.RoutedEventHandler(this.ObjectEditor_TextHorizontalAlignButton_Checked);
            this.FormatHorizAlignCenterBlockMenuItem.IsEnabled = false;
            this.FormatHorizAlignCenterBlockMenuItem.Click -= new System.Windows.RoutedEventHandler(this.ObjectEditor_MenuItemRadioBtnSelected);

            // Vertical Alignment Editor
            this.VertAlignToolbarMenuItem.IsEnabled = false;
            this.VertAlignTopButton.IsEnabled = false;
            this.VertAlignTopButton.Checked -= new System.Windows.RoutedEventHandler(this.ObjectEditor_TextVerticalAlignButton_Checked);
            this.FormatVertAlignTopMenuItem.IsEnabled = false;
            this.FormatVertAlignTopMenuItem.Click -= new System.Windows.RoutedEventHandler(this.ObjectEditor_MenuItemRadioBtnSelected);
            this.VertAlignMiddleButton.IsEnabled = false;
            this.VertAlignMiddleButton.Checked -= new System.Windows.RoutedEventHandler(this.ObjectEditor_TextVerticalAlignButton_Checked);
            this.FormatVertAlignMiddleMenuItem.IsEnabled = false;
            this.FormatVertAlignMiddleMenuItem.Click -= new System.Windows.RoutedEventHandler(this.ObjectEditor_MenuItemRadioBtnSelected);
            this.VertAlignBottomButton.IsEnabled = false;
            this.VertAlignBottomButton.Checked -= new System.Windows.RoutedEventHandler(this.ObjectEditor_TextVerticalAlignButton_Checked);
            this.FormatVertAlignBottomMenuItem.IsEnabled = false;
            this.FormatVertAlignBottomMenuItem.Click -= new System.Windows.RoutedEventHandler(this.ObjectEditor_MenuItemRadioBtnSelected);
        }

        #endregion

        /// <summary>
        /// A preview press on any edit frame is forwarded to ObjectEditor_MouseDown with its
        /// original arguments, so e.Source there is the frame that was pressed.
        /// </summary>
        private void editFrame_PreviewLeftMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.ObjectEditor_MouseDown(sender, e);
        }
        /// <summary>
        /// Runs for each move step of an edit frame drag. It shifts every selected object by the
        /// same vector and only previews the result; the committed move happens on mouse release.
        /// </summary>
        private void ObjectEditor_EditFrameMoved(object sender, EditFrameMovedEventArgs e)
        {
            // With nothing selected there is nothing to move, and returning here also guarantees
            // that the bounding loop below runs at least once.
            if (_selectedObjs.Count == 0)
                return;

            // Any open in-place editor is closed before objects start moving.
            InplaceEditor_CloseEdit(true);

            // Marks the drag, so the release commits the move instead of starting in-place
            // editing.
            _selObjMoved = true;

            // Determine if any part of the edit frames is out of bounds
            double left, top;
            // int.MaxValue is a start value that the first object's Left and Top always replace,
            // because the selection is not empty here.
            left = top = int.MaxValue;
            foreach (ObjInfo objInfo in _selectedObjs)
            {
                left = Math.Min(left, objInfo.Bounds.Left);
                top = Math.Min(top, objInfo.Bounds.Top);
            }
            // Only the top-left of the selection is checked against the printable area. Because
            // minLeft - left equals DeltaX, an overshoot sets dx to zero instead of clamping it.
            // Example: left 10, DeltaX -15, printable Left 0 gives minLeft -5, and then dx = -15 -
            // (-15) = 0, so that step causes no horizontal movement at all.
            double minLeft = left + e.DeltaX;
            double minTop = top + e.DeltaY;
            Rect printArea = CurrentLabel.PrintableArea;
            double dx = e.DeltaX;
            if (minLeft < printArea.Left)
                dx -= (minLeft - left);
            double dy = e.DeltaY;
            if (minTop < printArea.Top)
                dy -= (minTop - top);

            // Only the first move event of a drag creates the action, so a whole drag becomes one
            // undo entry that restores the template to how it was before the drag began.
            if (_mouseEditAction == null)
            {
                // Create a new mouse edit action
                _mouseEditAction = new LabelEditAction(CurrentLabel, "Move label object");
                _mouseEditAction.SaveUndo(CurrentLabel.LabelTemplate);
            }

            foreach (ObjInfo objInfo in _selectedObjs)
            {
                // Each object is previewed from its stored Bounds plus the same clamped vector, so
                // objects in a multi-selection keep their relative positions.
                Rect bounds = CurrentLabel.PreviewMoveLabelObject(objInfo.LabelObject,
                    objInfo.Bounds, new Vector(dx, dy));

                // An empty rectangle from the preview leaves that object's frame selection as it
                // was.
                if (!bounds.IsEmpty)
                {
                    // Select the moved label object
                    ObjectEditor_Select(objInfo.LabelObject, bounds, false);
                }
            }

            // Update preview display
            ObjectEditor_RefreshPreview(true);
        }

        /// <summary>
        /// Runs for each resize step of an edit frame drag. The combined bounds of the selection
        /// are limited to the printable area, then per-object resized bounds are previewed; the
        /// committed resize happens on mouse release.
        /// </summary>
        private void ObjectEditor_EditFrameResized(object sender, EditFrameResizedEventArgs e)
        {
            if (_selectedObjs.Count == 0)
                return;

            // As with moving, any open in-place editor is closed before the resize preview.
            InplaceEditor_CloseEdit(true);

            _selObjResized = true;

            double totalLeft, totalTop, totalRight, totalBottom;
            // The left and top start values are replaced by the first object, and the right and
            // bottom values by int.MinValue taken through Math.Max. The combined rectangle is the
            // union of all selected bounds.
            totalLeft = totalTop = int.MaxValue;
            totalRight = totalBottom = int.MinValue;

            // Determine if any part of the edit frames is out of bounds
            foreach (ObjInfo objInfo in _selectedObjs)
            {
                totalLeft = Math.Min(totalLeft, objInfo.Bounds.Left);
                totalTop = Math.Min(totalTop, objInfo.Bounds.Top);
                totalRight = Math.Max(totalRight, objInfo.Bounds.Right);
                totalBottom = Math.Max(totalBottom, objInfo.Bounds.Bottom);
            }

            // The new right and bottom edges include the position delta as well as the size delta,
            // because the frame can grow from its left or top handle.
            double minLeft = totalLeft + e.DeltaX;
            double minTop = totalTop + e.DeltaY;
            double maxRight = totalRight + e.DeltaX + e.DeltaWidth;
            double maxBottom = totalBottom + e.DeltaY + e.DeltaHeight;
            Rect printArea = CurrentLabel.PrintableArea;

            // A left overshoot sets dx to zero, which keeps the left edge in place. A right
            // overshoot sets dw to -DeltaX, which keeps the right edge where it was. Example:
            // totalRight 100, DeltaX 5, DeltaWidth 20, printable Right 110 gives maxRight 125, and
            // dw becomes 20 - 25 = -5, so the new right edge is 100 + 5 - 5 = 100.
            double dx = e.DeltaX;
            if (minLeft < printArea.Left)
                dx -= (minLeft - totalLeft);
            double dw = e.DeltaWidth;
            if (maxRight > printArea.Right)
                dw -= (maxRight - totalRight);

            // The vertical limits follow the same rule: a top overshoot sets dy to zero, and a
            // bottom overshoot sets dh to -DeltaY.
            double dy = e.DeltaY;
            if (minTop < printArea.Top)
                dy -= (minTop - totalTop);
            double dh = e.DeltaHeight;
            if (maxBottom > printArea.Bottom)
                dh -= (maxBottom - totalBottom);

            // Resize shares the lazily created drag action with move. It is created once per drag,
            // before any preview change.
            if (_mouseEditAction == null)
            {
                // Create a new mouse edit action
                _mouseEditAction = new LabelEditAction(CurrentLabel, "Move label object");
                _mouseEditAction.SaveUndo(CurrentLabel.LabelTemplate);
            }

            // If we have a die cut label, we shouldn't be able to resize so that the selected rectangle or ellipse will change size
            // Except the case where rectangle and ellipse are not selected at the same time
            if (CurrentLabel.LabelTemplate is DieCutLabel)
            {
                // Each flag is set if at least one selected shape is of that type. Other objects
                // do not affect them.
                bool selectedCornerable = false;
                bool selectedRound = false;

                foreach (ObjInfo objInfo in _selectedObjs)
                {
                    ShapeObject shapeObj = objInfo.LabelObject as ShapeObject;
                    if (shapeObj != null)
                    {
                        if (shapeObj.ShapeType == ShapeType.RectangleRounded)
                            selectedCornerable = true;
                        else if (shapeObj.ShapeType == ShapeType.Ellipse)
                            selectedRound = true;
                    }
                }

                // If both a rounded rectangle and an ellipse are selected, all four deltas become
                // zero, and every object's new bounds equal its old ones.
                if (selectedCornerable) // Horizontal resize is blocked
                    dx = dw = 0;

                if (selectedRound) // Vertical resize is blocked
                    dy = dh = 0;

                // Resize any selected label objects
                foreach (ObjInfo objInfo in _selectedObjs)
                {
                    // Width and height never drop below the frame's MinWidth and MinHeight. The
                    // deltas passed on are recomputed from the clamped size, not taken from dw and
                    // dh. Example: width 30, dw -40 and MinWidth 10 give width 10, and the width
                    // delta passed on is -20.
                    Rect bounds = new Rect(objInfo.Bounds.Left + dx, objInfo.Bounds.Top + dy, System.Math.Max(objInfo.EditFrame.MinWidth, objInfo.Bounds.Width + dw), Math.Max(objInfo.EditFrame.MinHeight, objInfo.Bounds.Height + dh));
                    bounds = CurrentLabel.PreviewResizeLabelObject(objInfo.LabelObject, bounds, dx, dy, bounds.Width - objInfo.Bounds.Width, bounds.Height - objInfo.Bounds.Height);
                    if (!bounds.IsEmpty)
                    {
                        // Select the resized label object
                        ObjectEditor_Select(objInfo.LabelObject, bounds, false);
                    }
                }

            }
            else if (CurrentLabel.LabelTemplate is ContinuousLabel)
            {
                // Allow only resize of the selected label object
                foreach (ObjInfo objInfo in _selectedObjs)
                {
                    // On a continuous label only the object whose edit frame raised the event is
                    // resized, even if several objects are selected. For template types other than
                    // die-cut or continuous, no branch runs, so only the refresh happens.
                    if (objInfo.EditFrame == sender)
                    {
                        Rect bounds = new Rect(objInfo.Bounds.Left + dx, objInfo.Bounds.Top + dy, System.Math.Max(objInfo.EditFrame.MinWidth, objInfo.Bounds.Width + dw), Math.Max(objInfo.EditFrame.MinHeight, objInfo.Bounds.Height + dh));
                        bounds = CurrentLabel.PreviewResizeLabelObject(objInfo.LabelObject, bounds, dx, dy, bounds.Width - objInfo.Bounds.Width, bounds.Height - objInfo.Bounds.Height);
                        if (!bounds.IsEmpty)
                        {
                            // Select the resized label object
                            ObjectEditor_Select(objInfo.LabelObject, bounds, false);
                        }

                        // only the object of the sender is resized
                        break;
                    }
                }                
            }            

            // Update preview display
            ObjectEditor_RefreshPreview(true);
        }

        /// <summary>
        /// Chooses the object under the pointer, updates the selection, and arms in-place editing
        /// for a plain left click. It also starts each press-drag-release sequence with the move
        /// and resize flags cleared.
        /// </summary>
        public void ObjectEditor_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Focus goes to the label, so the following keyboard input goes to the designer rather
            // than to a toolbar control.
            this.CurrentLabel.Focus();
            // Ctrl turns the click into a toggle: it adds an unselected object or removes a
            // selected one.
            bool ctrlDown = ((Keyboard.Modifiers & ModifierKeys.Control) != 0);
            // The frame that received the press, if any. It can be a lower frame that another
            // object overlaps at the click point.
            ObjInfo objInfo = _allLabelObjs.Find(oi => (oi.EditFrame == e.Source));

            // Using Z-Order to disambiguate selection
            int zIndex = -1;
            // A zIndex of -1 means no frame was pressed, so any object found under the point will
            // count as being on top.
            if (objInfo != null)
                zIndex = System.Windows.Controls.Panel.GetZIndex(objInfo.EditFrame);

            // Find the object at the specified point
            LayoutInfo layoutInfo = CurrentLabel.GetLayoutInfoAt(e.GetPosition(CurrentLabel));

            // The layout hit-test at the point can name a different object than the pressed frame.
            // The two are compared by z-index below.
            if (layoutInfo!= null)
            {
                // Find the selected item
                ObjInfo newObjInfo = _allLabelObjs.Find((oi => oi.LabelObject == layoutInfo.LabelObject));

                // Is this the same object we clicked before?
                if (newObjInfo != objInfo )
                {
                    // The hit-tested object replaces the pressed one only if its z-index is
                    // strictly higher. Example: pressed frame at 3 and hit object at 5 selects the
                    // hit object; at 3 or lower the hit is dropped and the pressed frame is kept.
                    int newZindex = System.Windows.Controls.Panel.GetZIndex(newObjInfo.EditFrame);

                    // check if the new object is on top of the other. 
                    // Use the newly found object only if it's on top of the old one clicked

                    if (newZindex <= zIndex) // We're outside of the new object that's on top, so ignore that object.
                    {
                        // Clearing layoutInfo also means that clicking an already selected frame
                        // in this case will not arm in-place editing.
                        layoutInfo = null; // Ignore the selection!
                    }
                    else // the new one maps and it's on top. Use it.
                        objInfo = newObjInfo;
                }
            }

            if (objInfo != null)
            {
                // A click on an object that is already selected without Ctrl keeps the selection
                // as it is, so a multi-selection can be dragged as a group.
                if (_selectedObjs.IndexOf(objInfo) >= 0)
                {
                    if (ctrlDown)
                    {
                        // Deselect the label object
                        ObjectEditor_Deselect(objInfo.LabelObject);

                        // Update the editing menus and toolbars
                        ObjectEditor_UpdateMenuAndToolbarState();
                    }
                }
                else
                {
                    // Without Ctrl the new object replaces the selection, and with Ctrl it is
                    // added to it.
                    if (!ctrlDown)
                    {
                        // Deselect all previously selected label objects
                        ObjectEditor_DeselectAll();
                    }

                    // Select the label object
                    ObjectEditor_Select(objInfo.LabelObject, objInfo.Bounds, true);
                    // For a newly selected object the layout is looked up directly, so in-place
                    // editing can be armed even if the hit-test was ignored above.
                    layoutInfo = this.CurrentLabel.GetLayoutInfo(objInfo.LabelObject);
                }


                if (layoutInfo != null)
                {
                    // Only a plain left click arms in-place editing. It takes effect on release
                    // only if no move or resize happened in between.
                    if ((e.LeftButton == MouseButtonState.Pressed) && !ctrlDown)
                    {
                        // Save the layout info so inplace editing can take place
                        // if the mouse button was released without dragging the edit frame
                        _inplaceEditLayoutInfo = layoutInfo;
                    }
                }
            }
            else
            {
                // Deselect all label objects
                ObjectEditor_DeselectAll();
            }

            // Clearing both flags at every press means the release only treats the gesture as a
            // drag if move or resize events arrive after this press.
            _selObjMoved = _selObjResized = false;
        }
        /// <summary>
        /// Opens the properties dialog for one object and records an undo entry only if the dialog
        /// reports a change.
        /// </summary>
        private void ObjectEditor_ShowPropertiesDlg(LayoutInfo layoutInfo)
        {
            // Create a new mouse edit action
            LabelEditAction action = new LabelEditAction(CurrentLabel, "Edit object properties");
            // The undo snapshot is taken before the dialog opens. If EditObjectProperties returns
            // false, the action is dropped and no undo entry is added.
            action.SaveUndo(CurrentLabel.LabelTemplate);

            if (CurrentLabel.EditObjectProperties(this, layoutInfo, this.FlowDirection))
            {
                ObjInfo objInfo = _selectedObjs.Find((oi => oi.LabelObject == layoutInfo.LabelObject));
                if (objInfo != null)
                {
                    // The frame tooltip is rebuilt from the edited object, so it shows the new
                    // properties. This happens only if the object is in the current selection.
                    objInfo.EditFrame.ToolTip = GetObjectTooltip(layoutInfo.LabelObject);
                    objInfo.EditFrame.InactiveFrameEdgeToolTip = Strings.SelectDesignerTooltip;
                }

                action.SaveRedo(CurrentLabel.LabelTemplate);
                _objEditorUndoStack.AddAction(action);

                ObjectEditor_UpdateMenuAndToolbarState();
                ObjectEditor_RefreshPreview(true);
            }
        }

        /// <summary>
        /// Completes the press-drag-release sequence. A drag is committed and pushed as one undo
        /// entry, and otherwise a click armed by ObjectEditor_MouseDown opens the in-place editor.
        /// </summary>
        public void editFrame_PreviewLeftMouseUp(object sender, MouseButtonEventArgs e)
        {
            bool handled = false;

            if (_selObjMoved)
            {
                // The final pointer position, relative to the label, is passed to MoveLabelObject
                // together with each object's stored bounds.
                Point mousePos = e.GetPosition(CurrentLabel);

                if (this.CurrentLabel.LabelTemplate is DieCutLabel)
                {
                    // On die-cut labels every selected object is committed, which matches the
                    // preview that moved them all.
                    foreach (ObjInfo objInfo in _selectedObjs)
                    {
                        // Move the label object and determine its bounds after it was moved
                        Rect bounds = CurrentLabel.MoveLabelObject(objInfo.LabelObject,
                            objInfo.Bounds, mousePos);

                        // The action is pushed during the first object's pass and then set to
                        // null, so the drag adds exactly one undo entry, whatever the number of
                        // selected objects.
                        if (_mouseEditAction != null)
                        {
                            _mouseEditAction.SaveRedo(CurrentLabel.LabelTemplate);
                            _objEditorUndoStack.AddAction(_mouseEditAction);
                            _mouseEditAction = null;
                        }

                        if (!bounds.IsEmpty)
                        {
                            // Select the moved label object
                            ObjectEditor_Select(objInfo.LabelObject, bounds, false);
                        }
                    }
                }
                else if (this.CurrentLabel.LabelTemplate is ContinuousLabel)
                {
                    foreach (ObjInfo objInfo in _selectedObjs)
                    {
                        // On continuous labels only the object whose frame raised the release is
                        // committed.
                        if (objInfo.EditFrame == sender)
                        {
                            // Move the label object and determine its bounds after it was moved
                            Rect bounds = CurrentLabel.MoveLabelObject(objInfo.LabelObject,
                                objInfo.Bounds, mousePos);

                            if (_mouseEditAction != null)
                            {
                                _mouseEditAction.SaveRedo(CurrentLabel.LabelTemplate);
                                _objEditorUndoStack.AddAction(_mouseEditAction);
                                _mouseEditAction = null;
                            }

                            if (!bounds.IsEmpty)
                            {
                                // Select the moved label object
                                ObjectEditor_Select(objInfo.LabelObject, bounds, false);
                            }
                        }
                    }
                }

                // Handled stops the armed in-place edit from opening after a drag.
                handled = true;
            }

            if (_selObjResized)
            {
                // Every selected object's resize is committed, whatever the template type, even
                // though on a continuous label the preview resized only the sender.
                foreach (ObjInfo objInfo in _selectedObjs)
                {
                    // Resize
                    Rect bounds = CurrentLabel.ResizeLabelObject(objInfo.LabelObject, objInfo.Bounds);

                    if (_mouseEditAction != null)
                    {
                        _mouseEditAction.SaveRedo(CurrentLabel.LabelTemplate);
                        _objEditorUndoStack.AddAction(_mouseEditAction);
                        _mouseEditAction = null;
                    }

                    if (!bounds.IsEmpty)
                    {
                        // Select the resized label object
                        ObjectEditor_Select(objInfo.LabelObject, bounds, false);
                    }
                }

                handled = true;
            }

            // After a drag, both flags and the armed edit are cleared, so the next click starts
            // fresh.
            if (handled)
            {
                _selObjMoved = _selObjResized = false;
                _inplaceEditLayoutInfo = null;

                // Update preview display
                ObjectEditor_RefreshPreview(true);
                return;
            }

            // If no drag happened, the object armed at press time is handed to the in-place
            // editor.
            if (_inplaceEditLayoutInfo != null)
            {
                // See if the mouse button was released after the editor was invoked
                if (InplaceEditor_Edit(_inplaceEditLayoutInfo))
                {
                    // Lightup the edit frame
                    ObjInfo objInfo = _allLabelObjs.Find((oi => (oi.LabelObject == _inplaceEditLayoutInfo.LabelObject)));
                    // The frame is lit only if InplaceEditor_Edit returned true and the object
                    // still has an entry in the full object list.
                    if (objInfo != null)
                    {
                        objInfo.EditFrame.LightupEditFrame(false);
                    }
                }

                // The armed edit is used once, whether or not the editor opened.
                _inplaceEditLayoutInfo = null;
            }
        }

        // Adds a new label object
        private void ObjectEditor_AddLabelObject(string objType, Size objSize, object objData)
        {
            // If the clip art library menu item was clicked, activate it
            if (objType == InsertFromClipartLibMI.Tag.ToString())
            {
                // The clip art entry inserts nothing; it switches to the insert tab and runs the
                // flash animation on the clip art header instead.
                this.ContentTabControl.SelectedItem = this.InsertElementsTab;
                FlashContentCtrlAnimation(this.ClipartLibHeaderPanel, 2);
                return;
            }

            // New objects are placed at the shared insert point, which then moves 5 units right
            // and down, so repeated inserts cascade. Example: a point of (10,10) places the object
            // there and moves the point to (15,15).
            ObjectEditor_AddLabelObject(objType, new Rect(_ptAddObject, objSize), objData);
            _ptAddObject.X += 5;
            _ptAddObject.Y += 5;
        }

        // Returns the size of an object that should use the specified image
        private Size GetInitialImageSize(BitmapSource bmpSource, Size szDefault)
        {
            // If the bitmap reports zero or negative width or height, the default size is returned
            // unchanged.
            Size szImage = szDefault;

            // Enlarges one side of the default size by the image's aspect ratio, so the result
            // keeps the image's proportions as long as the default is square. Example: a 200x100
            // image with a 50x50 default gives aspect 2 and a size of 100x50, and a 100x200 image
            // gives aspect 0.5 and a size of 50x100.
            if (bmpSource.Width > 0 && bmpSource.Height > 0)
            {
                // Figure out the aspect ratio of the image
                double aspect = bmpSource.Width / bmpSource.Height;

                // A square image has aspect 1 and takes this branch, where dividing by 1 leaves
                // the default size unchanged.
                if (aspect <= 1.0f)
                {
                    // Height is greater than width so scale the height
                    szImage = new Size(szDefault.Width, szDefault.Height / aspect);
                }
                else
                {
                    // Width is greater than height so scale the width
                    szImage = new Size(szDefault.Width * aspect, szDefault.Height);
                }
            }

            return szImage;
        }
    }

}
