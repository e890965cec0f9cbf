/*
 * Drives object selection on the label design canvas and the text formatting toolbar that reflects
 * and edits the selected objects. Two shared lists hold the state: _allLabelObjs keeps one edit
 * frame for every label object that has ever been selected, and _selectedObjs keeps the current
 * selection in the order it was made, with its last entry used as the primary object. Selecting an
 * object positions its frame on DesignCanvas, raises it with a growing z-order counter, and calls
 * ObjectEditor_UpdateMenuAndToolbarState. That method reads the selection back into the rotation,
 * font, fit, style and alignment controls while _isUpdateTextToolbar is set. The toolbar change
 * handlers return early while that flag is set, so a refresh is not written back into the objects;
 * a change made by the user is applied to every selected object that supports text properties and
 * is followed by a preview refresh.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DYMO.CALROREX.Runtime;
using System.Threading;
using System.Windows.Markup;
using System.Windows.Media;
using DYMO.Common;
using TextAlignment = DYMO.CALROREX.Runtime.TextAlignment;

namespace DYMO.CALROREX
{
    public partial class MainWindow : Window
    {
        #region Context Menu

        /// <summary>
        /// Runs the command held by the resize command binding with a null parameter, so this menu
        /// item and that binding share one action.
        /// </summary>
        private void _cmResizeObjs_Click(object sender, RoutedEventArgs e)
        {
            _objEditorResizeObjsCmdBnd.Command.Execute(null);
        }

        private void _cmAlignObjs_Click(object sender, RoutedEventArgs e)
        {
            _objEditorAlignObjsCmdBnd.Command.Execute(null);
        }

        /// <summary>
        /// Has an empty body; attaching it to a menu item makes clicking that item have no effect.
        /// </summary>
        private void NoOperation_Click(object sender, RoutedEventArgs e)
        {
            // do nothing
        }

        /// <summary>
        /// Cut is copy followed by delete, and copy must run first so that the selected objects
        /// still exist when they are copied.
        /// </summary>
        private void _cmCut_Click(object sender, RoutedEventArgs e)
        {
            ObjectEditor_CopySelected();
            ObjectEditor_DeleteSelected();
        }

        private void _cmCopy_Click(object sender, RoutedEventArgs e)
        {
            ObjectEditor_CopySelected();
        }

        private void _cmPaste_Click(object sender, RoutedEventArgs e)
        {
            ObjectEditor_PasteOverSelected();
        }

        private void _cmDelete_Click(object sender, RoutedEventArgs e)
        {
            ObjectEditor_DeleteSelected();
        }

        private void _cmBringToFront_Click(object sender, RoutedEventArgs e)
        {
            ObjectEditor_BringSelectedToFront();
        }

        private void _cmSendToBack_Click(object sender, RoutedEventArgs e)
        {
            ObjectEditor_SendSelectedToBack();
        }

        /// <summary>
        /// Hit-tests the saved context menu point to find the object under it; a null result, such
        /// as a click on empty canvas, does nothing. The true argument refreshes the preview after
        /// selecting.
        /// </summary>
        private void _cmObjectEditMode_Click(object sender, RoutedEventArgs e)
        {
            LayoutInfo layoutInfo = CurrentLabel.GetLayoutInfoAt(ptContextMenu);
            if (layoutInfo != null)
            {
                ObjectEditor_Select(layoutInfo.LabelObject, layoutInfo.ContainerBounds, true);
            }
        }

        /// <summary>
        /// Uses the same hit test as object edit mode but opens the in-place editor on the object
        /// it finds instead of selecting it.
        /// </summary>
        private void _cmInplaceEditMode_Click(object sender, RoutedEventArgs e)
        {
            LayoutInfo layoutInfo = CurrentLabel.GetLayoutInfoAt(ptContextMenu);
            if (layoutInfo != null)
            {
                InplaceEditor_Edit(layoutInfo);
            }
        }

        /// <summary>
        /// Edits the properties of the last selected object. When the dialog returns true, the
        /// tooltips are rebuilt and the object is selected again with its new layout bounds, so the
        /// frame's position and size follow the edit.
        /// </summary>
        private void _cmObjProperties_Click(object sender, RoutedEventArgs e)
        {
            ObjInfo oi = null;
            if (_selectedObjs.Count > 0)
            {
                oi = _selectedObjs[_selectedObjs.Count - 1];
            }

            if (oi != null)
            {
                if (CurrentLabel.EditObjectProperties(this, oi.LabelObject))
                {
                    oi.EditFrame.ToolTip = GetObjectTooltip(oi.LabelObject);
                    oi.EditFrame.InactiveFrameEdgeToolTip = Strings.SelectDesignerTooltip;
                    LayoutInfo layoutInfo = CurrentLabel.GetLayoutInfo(oi.LabelObject);
                    // Selecting an object that is already selected does not add it again; it only
                    // re-syncs its bounds, raises its z-order and refreshes the preview.
                    ObjectEditor_Select(oi.LabelObject, layoutInfo.ContainerBounds, true);
                }
            }
        }

        private void _cmDeselAll_Click(object sender, RoutedEventArgs e)
        {
            ObjectEditor_DeselectAll();
        }

        private void _cmSelAll_Click(object sender, RoutedEventArgs e)
        {
            ObjectEditor_SelectAll();
        }
        #endregion // Context Menu

        /// <summary>
        /// Has an empty body; calling it has no effect.
        /// </summary>
        private void FiniObjectEditor()
        {

        }

        /// <summary>
        /// Switching to selector mode closes any open in-place edit before clearing the selection.
        /// </summary>
        void ObjectEditor_SelectorModeRB_Checked(object sender, RoutedEventArgs e)
        {
            InplaceEditor_CloseEdit(true);
            ObjectEditor_DeselectAll();
        }

        void ObjectEditor_InplaceEditModeRB_Checked(object sender, RoutedEventArgs e)
        {
            ObjectEditor_DeselectAll();
        }

        /// <summary>
        /// Selects every laid-out object without a preview refresh for each one, then refreshes
        /// once at the end. Each call raises the z-order counter, so objects that come later in the
        /// layout end up with frames above earlier ones.
        /// </summary>
        private void ObjectEditor_SelectAll()
        {
            foreach (LayoutInfo layoutInfo in CurrentLabel.GetAllLayoutInfo())
            {
                ObjectEditor_Select(layoutInfo.LabelObject, layoutInfo.ContainerBounds, false);
            }
            ObjectEditor_RefreshPreview(false);
        }

        /// <summary>
        /// Returns each selected frame to the z-index equal to its position in _allLabelObjs, which
        /// is also the value it got when it was created. Unselected frames therefore stack in
        /// creation order.
        /// </summary>
        private void ObjectEditor_DeselectAll()
        {
            foreach (ObjInfo oi in _selectedObjs)
            {
                oi.EditFrame.IsSelected = false;
                Panel.SetZIndex(oi.EditFrame, _allLabelObjs.IndexOf(oi));
            }
            _selectedObjs.Clear();
            // Resets the counter to at least 1000, or three times the object count when that is
            // larger. For example, 10 objects give 1000 and 400 objects give 1200. Both values are
            // above Count - 1, so a newly selected frame is placed above every unselected one.
            _zOrderIndex = Math.Max(_allLabelObjs.Count * 3, 1000);
            ObjectEditor_UpdateMenuAndToolbarState();
        }

        /// <summary>
        /// Adds an object to the selection or refreshes it if already selected, creating its edit
        /// frame on first use, and returns the ObjInfo for that object.
        /// </summary>
        private ObjInfo ObjectEditor_Select(LabelObject labelObject, Rect bounds, bool bUpdatePreview)
        {
            // An object that is already selected keeps its place in _selectedObjs, so selecting it
            // again does not change which object is last.
            ObjInfo oi = _selectedObjs.Find(delegate (ObjInfo i) { return i.LabelObject == labelObject; });
            if (oi == null)
            {
                // Reuses the frame of an object that was selected before, so each label object has
                // at most one frame on the canvas.
                oi = _allLabelObjs.Find(delegate (ObjInfo i) { return i.LabelObject == labelObject; });
                if (oi == null) // create edit frame
                {
                    ObjectEditFrame editFrame = new ObjectEditFrame(this.FlowDirection);
                    editFrame.IsSelected = false;
                    editFrame.Constraints = CurrentLabel.PrintableArea;
                    // The minimum size is 8, or the smaller side of the object when that is below
                    // 8. For example, bounds of 20x5 give a minimum of 5, and 30x40 give 8, so a
                    // tiny object is not forced larger by its frame.
                    editFrame.MinWidth = editFrame.MinHeight = Math.Min(8, Math.Min(bounds.Width, bounds.Height));
                    editFrame.EditFrameMoved += ObjectEditor_EditFrameMoved;
                    editFrame.EditFrameResized += ObjectEditor_EditFrameResized;
                    editFrame.PreviewMouseLeftButtonDown += editFrame_PreviewLeftMouseDown;
                    editFrame.PreviewMouseLeftButtonUp += editFrame_PreviewLeftMouseUp;
                    editFrame.MouseDoubleClick += editFrame_MouseDoubleClick;
                    oi = new ObjInfo(labelObject, bounds, editFrame);
                    _allLabelObjs.Add(oi);

                    DesignCanvas.Children.Add(editFrame);
                    // The initial z-index is the frame's index in _allLabelObjs. Deselection
                    // restores this same value.
                    Panel.SetZIndex(editFrame, _allLabelObjs.Count - 1);
                }
                _selectedObjs.Add(oi);
            }

            if (oi != null)
            {
                ObjectEditFrame editFrame = oi.EditFrame;
                // Runs for both new and existing selections, so the frame always matches the
                // bounds passed in.
                oi.Bounds = bounds;
                Canvas.SetLeft(editFrame, bounds.X);
                Canvas.SetTop(editFrame, bounds.Y);
                editFrame.Width = bounds.Width;
                editFrame.Height = bounds.Height;
                editFrame.IsSelected = true;
                // A frame is active only while InsertElementsTab is selected.
                editFrame.IsActive = InsertElementsTab.IsSelected;
                // The post-increment gives each selection a higher z-index than every earlier one,
                // so the frame selected most recently is drawn on top.
                Panel.SetZIndex(editFrame, _zOrderIndex++);
                ObjectEditor_UpdateMenuAndToolbarState();
                if (bUpdatePreview)
                {
                    ObjectEditor_RefreshPreview(false);
                }
            }
            return oi;
        }

        /// <summary>
        /// Finds the ObjInfo whose frame raised the event by comparing references, then opens the
        /// properties dialog for its current layout.
        /// </summary>
        void editFrame_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ObjInfo oi = _allLabelObjs.Find(delegate (ObjInfo i) { return i.EditFrame == sender; });
            if (oi != null)
            {
                ObjectEditor_ShowPropertiesDlg(CurrentLabel.GetLayoutInfo(oi.LabelObject));
            }
        }

        /// <summary>
        /// Removes one object from the selection and returns its frame to its creation-order
        /// z-index. The toolbar state is not refreshed here.
        /// </summary>
        private void ObjectEditor_Deselect(LabelObject labelObject)
        {
            int index = _selectedObjs.FindIndex(delegate (ObjInfo i) { return i.LabelObject == labelObject; });
            if (index >= 0)
            {
                ObjInfo oi = _selectedObjs[index];
                if (oi != null)
                {
                    oi.EditFrame.IsSelected = false;
                    Panel.SetZIndex(oi.EditFrame, _allLabelObjs.FindIndex(delegate (ObjInfo i) { return i == oi; }));
                }
                _selectedObjs.RemoveAt(index);
            }
        }

        /// <summary>
        /// Opens properties for the last selected object. The toolbar update enables this button
        /// only when exactly one object is selected.
        /// </summary>
        private void ObjectEditor_MoreOptionsBtn_Click(object sender, RoutedEventArgs e)
        {
            if (_selectedObjs.Count > 0)
            {
                ObjectEditor_ShowPropertiesDlg(CurrentLabel.GetLayoutInfo(_selectedObjs[_selectedObjs.Count - 1].LabelObject));
            }
        }

        #region ObjectEditor_TextToolbar
        /// <summary>
        /// Acts as a re-entrancy guard. Setting IsChecked, Text or SelectedItem below raises
        /// Checked and SelectionChanged events, and those handlers return while
        /// _isUpdateTextToolbar is true, so a refresh never writes toolbar values back into
        /// objects. The finally block clears the flag even if an update throws.
        /// </summary>
        public void ObjectEditor_UpdateMenuAndToolbarState()
        {
            if (_isUpdateTextToolbar)
                return;
            _isUpdateTextToolbar = true;

            try
            {
                MoreOptionsBtn.IsEnabled = _selectedObjs.Count == 1;

                // Clears all four rotation buttons first, so an empty selection, or a rotation not
                // listed in the switch, leaves none of them checked.
                Rotate0.IsChecked = Rotate90.IsChecked = Rotate180.IsChecked = Rotate270.IsChecked = false;
                if (_selectedObjs.Count > 0)
                {
                    // Only the last selected object decides which rotation button is checked.
                    ObjInfo oi = _selectedObjs[_selectedObjs.Count - 1];
                    switch (oi.LabelObject.Rotation)
                    {
                        case WidgetRotation.Rotation0: Rotate0.IsChecked = true; break;
                        case WidgetRotation.Rotation90: Rotate90.IsChecked = true; break;
                        case WidgetRotation.Rotation180: Rotate180.IsChecked = true; break;
                        case WidgetRotation.Rotation270: Rotate270.IsChecked = true; break;
                    }
                }

                ObjectEditor_UpdateTextToolbar();
            }
            finally
            {
                _isUpdateTextToolbar = false;
            }
        }

        /// <summary>
        /// Returns the family name defined for the current UI culture when the font has one and it
        /// is not empty; otherwise it returns the font's Source. For a font with no name in the UI
        /// language, this is the name it was built from.
        /// </summary>
        private string GetLocalizedFontName(string fontName)
        {
            FontFamily fontFamily = new FontFamily(fontName);
            XmlLanguage uiLanguage = XmlLanguage.GetLanguage(Thread.CurrentThread.CurrentUICulture.Name);
            string localizedFontName = fontFamily.FamilyNames.ContainsKey(uiLanguage) ? fontFamily.FamilyNames[uiLanguage] : string.Empty;
            if (!string.IsNullOrEmpty(localizedFontName))
                return localizedFontName;
            return fontFamily.Source;
        }

        /// <summary>
        /// Combines the text properties of every selected object that supports text into one
        /// toolbar state, and blanks or unchecks any property on which those objects differ.
        /// </summary>
        private void ObjectEditor_UpdateTextToolbar()
        {
            bool bTextSelected = false;
            foreach (ObjInfo oi in _selectedObjs)
            {
                if (oi.LabelObject is ITextPropertiesEditable)
                {
                    bTextSelected = true;
                    break;
                }
            }

            // The toolbar is disabled first and re-enabled only when at least one selected object
            // supports text properties.
            ObjectEditor_DisableTextToolbar();
            if (bTextSelected && _selectedObjs.Count > 0)
            {
                ObjectEditor_EnableTextToolbar();
            }

            // The fields are reset so that an empty or text-free selection shows an empty size, an
            // empty font name, unchecked styles and the ShrinkToFit fit mode.
            _isMixedFitMode = false;
            _currentFitMode = TextFitMode.ShrinkToFit;
            double fontSize = 0;
            string fontName = "";
            TextAlignment horzAlignment = TextAlignment.Left;
            TextVerticalAlignment vertAlignment = TextVerticalAlignment.Top;
            bool bBold = false;
            bool bItalic = false;
            bool bUnderline = false;

            // The first text object seeds every value and later text objects only clear them when
            // they differ. Objects without text properties are skipped, so a mixed selection shows
            // only the text objects' values.
            bool bFirst = true;
            bool bHorzAlignMixed = false;
            bool bVertAlignMixed = false;
            foreach (ObjInfo oi in _selectedObjs)
            {
                ITextPropertiesEditable labelObjTextProps = oi.LabelObject as ITextPropertiesEditable;
                if (labelObjTextProps != null)
                {
                    double currentFontSizeInPoints = labelObjTextProps.FontSizeInPoints;
                    string currentFontName = GetLocalizedFontName(labelObjTextProps.FontName);
                    TextFitMode currentTextFitMode = labelObjTextProps.FitMode;
                    FontInfo.Style currentFontStyle = labelObjTextProps.FontStyle;
                    TextAlignment textAlignment = labelObjTextProps.HorizontalAlignment;
                    TextVerticalAlignment textVertAlignment = labelObjTextProps.VerticalAlignment;

                    if (bFirst)
                    {
                        bFirst = false;
                        fontSize = currentFontSizeInPoints;
                        fontName = currentFontName;
                        _currentFitMode = currentTextFitMode;
                        horzAlignment = textAlignment;
                        vertAlignment = textVertAlignment;
                        bBold = (currentFontStyle & FontInfo.Style.Bold) == FontInfo.Style.Bold;
                        bItalic = (currentFontStyle & FontInfo.Style.Italic) == FontInfo.Style.Italic;
                        bUnderline = (currentFontStyle & FontInfo.Style.Underline) == FontInfo.Style.Underline;
                    }
                    else
                    {
                        // A size of 0 means mixed. Once it is cleared it stays 0, because every
                        // later non-zero size also differs from it. For example, sizes 12 and 14
                        // give 0, and the box is shown empty.
                        if (fontSize != currentFontSizeInPoints)
                            fontSize = 0;
                        if (fontName != currentFontName)
                            fontName = "";
                        if (_currentFitMode != currentTextFitMode)
                            _isMixedFitMode = true;
                        if (horzAlignment != textAlignment)
                            bHorzAlignMixed = true;
                        if (vertAlignment != textVertAlignment)
                            bVertAlignMixed = true;
                        // Each style flag can only turn from true to false, so Bold ends checked
                        // only when every text object is bold. For example, bold then plain gives
                        // false, and later bold objects keep it false.
                        if (bBold != ((currentFontStyle & FontInfo.Style.Bold) == FontInfo.Style.Bold))
                            bBold = false;
                        if (bItalic != ((currentFontStyle & FontInfo.Style.Italic) == FontInfo.Style.Italic))
                            bItalic = false;
                        if (bUnderline != ((currentFontStyle & FontInfo.Style.Underline) == FontInfo.Style.Underline))
                            bUnderline = false;
                    }
                }
            }

            // Format F0 shows a whole number, so a size of 11.75 is displayed as 12 while the
            // objects keep their exact size.
            if (fontSize != 0)
                FontSizeComboBox.Text = fontSize.ToString("F0");
            else
                FontSizeComboBox.Text = "";
            FontFamilyComboBox.Text = fontName;

            // When the fit modes differ the combo is blanked; otherwise it selects the
            // TextFitModeInfo that TextFitModeEnum.Default holds for _currentFitMode, which is
            // ShrinkToFit when nothing is selected.
            if (_isMixedFitMode)
            {
                TextFitComboBox.Text = "";
            }
            else
            {
                TextFitModeInfo currFitModeInfo = TextFitModeEnum.Default[_currentFitMode];
                TextFitComboBox.SelectedItem = currFitModeInfo;
            }

            BoldButton.IsChecked = bBold;
            ItalicButton.IsChecked = bItalic;
            UnderlineButton.IsChecked = bUnderline;

            // When the alignments differ all buttons are unchecked; otherwise the button matching
            // the shared value is checked.
            if (bHorzAlignMixed)
            {
                HorizAlignLeftButton.IsChecked = false;
                HorizAlignCenterButton.IsChecked = false;
                HorizAlignRightButton.IsChecked = false;
                HorizAlignCenterBlockButton.IsChecked = false;
            }
            else
            {
                switch (horzAlignment)
                {
                    case TextAlignment.Left: HorizAlignLeftButton.IsChecked = true; break;
                    case TextAlignment.Center: HorizAlignCenterButton.IsChecked = true; break;
                    case TextAlignment.Right: HorizAlignRightButton.IsChecked = true; break;
                    case TextAlignment.CenterBlock: HorizAlignCenterBlockButton.IsChecked = true; break;
                }
            }

            if (bVertAlignMixed)
            {
                VertAlignTopButton.IsChecked = false;
                VertAlignMiddleButton.IsChecked = false;
                VertAlignBottomButton.IsChecked = false;
            }
            else
            {
                switch (vertAlignment)
                {
                    case TextVerticalAlignment.Top: VertAlignTopButton.IsChecked = true; break;
                    case TextVerticalAlignment.Middle: VertAlignMiddleButton.IsChecked = true; break;
                    case TextVerticalAlignment.Bottom: VertAlignBottomButton.IsChecked = true; break;
                }
            }
        }

        /// <summary>
        /// Parses the text using the current culture and clamps it to 4 through 999. For example,
        /// "2" becomes 4 and "1500" becomes 999, and the clamped value is written back into the
        /// combo. Text that does not parse changes nothing. The method returns true only if at
        /// least one text object received the size.
        /// </summary>
        private bool ObjectEditor_UpdateSelectedFontSize(string fontSize)
        {
            bool bUpdated = false;
            double currentSize;
            if (double.TryParse(fontSize, out currentSize))
            {
                // Text Font Size Range : Min 4, Max 999
                double validatedFontSize = Math.Max(4.0, Math.Min(999.0, currentSize));
                if (validatedFontSize != currentSize)
                {
                    FontSizeComboBox.Text = validatedFontSize.ToString();
                    currentSize = validatedFontSize;
                }

                foreach (ObjInfo oi in _selectedObjs)
                {
                    ITextPropertiesEditable labelObjTextProps = oi.LabelObject as ITextPropertiesEditable;
                    if (labelObjTextProps != null)
                    {
                        labelObjTextProps.FontSizeInPoints = currentSize;
                        bUpdated = true;
                    }
                }
            }
            return bUpdated;
        }

        /// <summary>
        /// Ignores list selection changes while a key is held in the box, so values are not applied
        /// while the user is typing; typed sizes are applied on Return in the KeyDown handler. It
        /// also ignores changes made by the toolbar refresh.
        /// </summary>
        private void ObjectEditor_FontSizeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0 || _isFontSizeComboBoxKeyDown || _isUpdateTextToolbar)
                return;

            string fontSize = e.AddedItems[0] as string;
            if (fontSize == null)
                return;

            if (ObjectEditor_UpdateSelectedFontSize(fontSize))
            {
                ObjectEditor_RefreshPreview(false);
            }
        }

        /// <summary>
        /// Every key press sets the typing flag. Return applies the typed text and Escape only ends
        /// typing; both clear the flag and mark the key handled, and KeyUp clears the flag for
        /// other keys.
        /// </summary>
        private void ObjectEditor_FontSizeComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            _isFontSizeComboBoxKeyDown = true;
            if (e.Key == Key.Escape || e.Key == Key.Return)
            {
                if (e.Key == Key.Return)
                {
                    string newFontSize = FontSizeComboBox.Text;
                    if (ObjectEditor_UpdateSelectedFontSize(newFontSize))
                    {
                        ObjectEditor_RefreshPreview(false);
                    }
                }
                _isFontSizeComboBoxKeyDown = false;
                e.Handled = true;
            }
        }

        private void ObjectEditor_FontSizeComboBox_KeyUp(object sender, KeyEventArgs e)
        {
            _isFontSizeComboBoxKeyDown = false;
        }

        /// <summary>
        /// Sets FontName from the chosen FontFamilyInfo on every text object in the selection, and
        /// returns whether any was changed.
        /// </summary>
        private bool ObjectEditor_UpdateSelectedFontFamily(FontFamilyInfo fontInfo)
        {
            bool bUpdated = false;
            foreach (ObjInfo oi in _selectedObjs)
            {
                ITextPropertiesEditable labelObjTextProps = oi.LabelObject as ITextPropertiesEditable;
                if (labelObjTextProps != null)
                {
                    labelObjTextProps.FontName = fontInfo.FontName;
                    bUpdated = true;
                }
            }
            return bUpdated;
        }

        private void ObjectEditor_FontFamilyComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0 || _isUpdateTextToolbar)
                return;

            FontFamilyInfo fontInfo = e.AddedItems[0] as FontFamilyInfo;
            if (fontInfo == null)
                return;

            if (ObjectEditor_UpdateSelectedFontFamily(fontInfo))
            {
                ObjectEditor_RefreshPreview(false);
            }
        }

        /// <summary>
        /// _currentFitMode and the mixed flag change only when some object was updated, so the fit
        /// menu's checked state always matches what the objects now hold.
        /// </summary>
        private bool ObjectEditor_UpdateTextFitMode(TextFitModeInfo textFitModeInfo)
        {
            bool bUpdated = false;
            foreach (ObjInfo oi in _selectedObjs)
            {
                ITextPropertiesEditable labelObjTextProps = oi.LabelObject as ITextPropertiesEditable;
                if (labelObjTextProps != null)
                {
                    labelObjTextProps.FitMode = textFitModeInfo.TextFitMode;
                    bUpdated = true;
                }
            }

            if (bUpdated)
            {
                _currentFitMode = textFitModeInfo.TextFitMode;
                _isMixedFitMode = false;
            }

            return bUpdated;
        }

        private void ObjectEditor_TextFitComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0 || _isUpdateTextToolbar)
                return;

            TextFitModeInfo textFitModeInfo = e.AddedItems[0] as TextFitModeInfo;
            if (textFitModeInfo == null)
                return;

            if (ObjectEditor_UpdateTextFitMode(textFitModeInfo))
            {
                ObjectEditor_RefreshPreview(false);
            }
        }

        /// <summary>
        /// Checks the fit menu item matching the shared fit mode; passing null when the modes are
        /// mixed leaves no item marked.
        /// </summary>
        private void ObjectEditor_TextFitModeMenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            if (!_isMixedFitMode)
                InplaceEditor_UpdateTextFitMenuItemsIsCheckedState(TextFitModeEnum.Default[_currentFitMode]);
            else
                InplaceEditor_UpdateTextFitMenuItemsIsCheckedState(null);
        }

        /// <summary>
        /// Menu item containers are created by the item container generator, so the checked state
        /// is applied again once its status reaches ContainersGenerated.
        /// </summary>
        private void ObjectEditor_TextFitModeMenuItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (FormatTextFitModeMenuItem.ItemContainerGenerator.Status ==
                System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                if (!_isMixedFitMode)
                    InplaceEditor_UpdateTextFitMenuItemsIsCheckedState(TextFitModeEnum.Default[_currentFitMode]);
                else
                    InplaceEditor_UpdateTextFitMenuItemsIsCheckedState(null);
            }
        }

        /// <summary>
        /// Flips the clicked item's checked state on each click.
        /// </summary>
        private void ObjectEditor_MenuItemToggleIsChecked(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            menuItem.IsChecked = !menuItem.IsChecked;
        }

        /// <summary>
        /// Behaves like a radio button: clicking an item that is already checked leaves it checked
        /// instead of clearing it.
        /// </summary>
        private void ObjectEditor_MenuItemRadioBtnSelected(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            if (!menuItem.IsChecked)
            {
                menuItem.IsChecked = true;
            }
        }

        /// <summary>
        /// Adds each requested flag with OR and keeps the others; for example, setting Italic on a
        /// Bold object gives Bold and Italic. The method returns true for any text object, even one
        /// that already had the style.
        /// </summary>
        private bool ObjectEditor_SetSelectionFontStyle(FontInfo.Style fontStyle)
        {
            bool bUpdated = false;
            foreach (ObjInfo oi in _selectedObjs)
            {
                ITextPropertiesEditable labelObjTextProps = oi.LabelObject as ITextPropertiesEditable;
                if (labelObjTextProps != null)
                {
                    if ((fontStyle & FontInfo.Style.Bold) == FontInfo.Style.Bold)
                        labelObjTextProps.FontStyle |= FontInfo.Style.Bold;
                    if ((fontStyle & FontInfo.Style.Italic) == FontInfo.Style.Italic)
                        labelObjTextProps.FontStyle |= FontInfo.Style.Italic;
                    if ((fontStyle & FontInfo.Style.Strikeout) == FontInfo.Style.Strikeout)
                        labelObjTextProps.FontStyle |= FontInfo.Style.Strikeout;
                    if ((fontStyle & FontInfo.Style.Underline) == FontInfo.Style.Underline)
                        labelObjTextProps.FontStyle |= FontInfo.Style.Underline;
                    bUpdated = true;
                }
            }
            return bUpdated;
        }

        /// <summary>
        /// Clears each requested flag with AND NOT and keeps the others; for example, unsetting
        /// Bold on Bold and Underline leaves Underline.
        /// </summary>
        private bool ObjectEditor_UnsetSelectionFontStyle(FontInfo.Style fontStyle)
        {
            bool bUpdated = false;
            foreach (ObjInfo oi in _selectedObjs)
            {
                ITextPropertiesEditable labelObjTextProps = oi.LabelObject as ITextPropertiesEditable;
                if (labelObjTextProps != null)
                {
                    if ((fontStyle & FontInfo.Style.Bold) == FontInfo.Style.Bold)
                        labelObjTextProps.FontStyle &= ~FontInfo.Style.Bold;
                    if ((fontStyle & FontInfo.Style.Italic) == FontInfo.Style.Italic)
                        labelObjTextProps.FontStyle &= ~FontInfo.Style.Italic;
                    if ((fontStyle & FontInfo.Style.Strikeout) == FontInfo.Style.Strikeout)
                        labelObjTextProps.FontStyle &= ~FontInfo.Style.Strikeout;
                    if ((fontStyle & FontInfo.Style.Underline) == FontInfo.Style.Underline)
                        labelObjTextProps.FontStyle &= ~FontInfo.Style.Underline;
                    bUpdated = true;
                }
            }
            return bUpdated;
        }

        /// <summary>
        /// The guard matters here. If one bold and one plain object are selected, the refresh
        /// unchecks Bold, and without the check that Unchecked event would strip bold from the bold
        /// object.
        /// </summary>
        void ObjectEditor_Bold_Checked(object sender, RoutedEventArgs e)
        {
            if (_isUpdateTextToolbar)
                return;

            if (ObjectEditor_SetSelectionFontStyle(FontInfo.Style.Bold))
            {
                ObjectEditor_RefreshPreview(false);
            }
        }

        void ObjectEditor_Bold_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_isUpdateTextToolbar)
                return;

            if (ObjectEditor_UnsetSelectionFontStyle(FontInfo.Style.Bold))
            {
                ObjectEditor_RefreshPreview(false);
            }
        }

        void ObjectEditor_Italic_Checked(object sender, RoutedEventArgs e)
        {
            if (_isUpdateTextToolbar)
                return;

            if (ObjectEditor_SetSelectionFontStyle(FontInfo.Style.Italic))
            {
                ObjectEditor_RefreshPreview(false);
            }
        }

        void ObjectEditor_Italic_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_isUpdateTextToolbar)
                return;

            if (ObjectEditor_UnsetSelectionFontStyle(FontInfo.Style.Italic))
            {
                ObjectEditor_RefreshPreview(false);
            }
        }

        void ObjectEditor_Underline_Checked(object sender, RoutedEventArgs e)
        {
            if (_isUpdateTextToolbar)
                return;

            if (ObjectEditor_SetSelectionFontStyle(FontInfo.Style.Underline))
            {
                ObjectEditor_RefreshPreview(false);
            }
        }

        void ObjectEditor_Underline_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_isUpdateTextToolbar)
                return;

            if (ObjectEditor_UnsetSelectionFontStyle(FontInfo.Style.Underline))
            {
                ObjectEditor_RefreshPreview(false);
            }
        }

        /// <summary>
        /// Strikeout uses the same set and unset path as the other styles and applies to every text
        /// object in the selection.
        /// </summary>
        void ObjectEditor_Strikeout_Checked(object sender, RoutedEventArgs e)
        {
            if (_isUpdateTextToolbar)
                return;

            if (ObjectEditor_SetSelectionFontStyle(FontInfo.Style.Strikeout))
            {
                ObjectEditor_RefreshPreview(false);
            }
        }

        void ObjectEditor_Strikeout_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_isUpdateTextToolbar)
                return;

            if (ObjectEditor_UnsetSelectionFontStyle(FontInfo.Style.Strikeout))
            {
                ObjectEditor_RefreshPreview(false);
            }
        }
        /// <summary>
        /// Gives every text object in the selection the same horizontal alignment, and returns
        /// whether any was changed.
        /// </summary>
        private bool ObjectEditor_SetHorizontalTextAlignment(TextAlignment alignment)
        {
            bool bUpdated = false;
            foreach (ObjInfo oi in _selectedObjs)
            {
                ITextPropertiesEditable labelObjTextProps = oi.LabelObject as ITextPropertiesEditable;
                if (labelObjTextProps != null)
                {
                    labelObjTextProps.HorizontalAlignment = alignment;
                    bUpdated = true;
                }
            }
            return bUpdated;
        }

        /// <summary>
        /// Gives every text object in the selection the same vertical alignment, and returns
        /// whether any was changed.
        /// </summary>
        private bool ObjectEditor_SetVerticalTextAlignment(TextVerticalAlignment alignment)
        {
            bool bUpdated = false;
            foreach (ObjInfo oi in _selectedObjs)
            {
                ITextPropertiesEditable labelObjTextProps = oi.LabelObject as ITextPropertiesEditable;
                if (labelObjTextProps != null)
                {
                    labelObjTextProps.VerticalAlignment = alignment;
                    bUpdated = true;
                }
            }
            return bUpdated;
        }

        /// <summary>
        /// Maps the sending button to an alignment; a sender that matches none of the four buttons
        /// falls back to Left.
        /// </summary>
        private void ObjectEditor_TextHorizontalAlignButton_Checked(object sender, RoutedEventArgs e)
        {
            if (_isUpdateTextToolbar)
                return;

            TextAlignment alignment = TextAlignment.Left;
            if (sender == HorizAlignLeftButton)
                alignment = TextAlignment.Left;
            else if (sender == HorizAlignCenterButton)
                alignment = TextAlignment.Center;
            else if (sender == HorizAlignRightButton)
                alignment = TextAlignment.Right;
            else if (sender == HorizAlignCenterBlockButton)
                alignment = TextAlignment.CenterBlock;

            if (ObjectEditor_SetHorizontalTextAlignment(alignment))
            {
                ObjectEditor_RefreshPreview(false);
            }

            // Closes the alignment submenu after a choice, even when no object was changed.
            HorizAlignToolbarMenuItem.IsSubmenuOpen = false;
        }

        /// <summary>
        /// Maps the sending button to a vertical alignment, falling back to Top for a sender that
        /// matches none of the three buttons, then closes the submenu.
        /// </summary>
        private void ObjectEditor_TextVerticalAlignButton_Checked(object sender, RoutedEventArgs e)
        {
            if (_isUpdateTextToolbar)
                return;

            TextVerticalAlignment alignment = TextVerticalAlignment.Top;
            if (sender == VertAlignTopButton)
                alignment = TextVerticalAlignment.Top;
            else if (sender == VertAlignMiddleButton)
                alignment = TextVerticalAlignment.Middle;
            else if (sender == VertAlignBottomButton)
                alignment = TextVerticalAlignment.Bottom;

            if (ObjectEditor_SetVerticalTextAlignment(alignment))
            {
                ObjectEditor_RefreshPreview(false);
            }

            VertAlignToolbarMenuItem.IsSubmenuOpen = false;
        }
        #endregion // ObjectEditor_TextToolbar
    }
}
