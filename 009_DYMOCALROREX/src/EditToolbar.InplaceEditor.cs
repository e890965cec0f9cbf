/*
 * Connects the main window's text toolbar and Format menu to the in-place rich text editor, so
 * that formatting choices change the editor's current selection or, for font size, the selected
 * label objects. InplaceEditor_InitToolbar enables the controls and attaches the handlers, and
 * InplaceEditor_FinitToolbar disables them and detaches the same handlers. Most handlers apply a
 * change through SetSelectionProperty and then return focus to the editor. The flags
 * _isUpdateTextToolbar, _isFontSizeComboBoxKeyDown and _isInsideFontsComboBox_SelectionChanged
 * make handlers return early while the toolbar is being refreshed or a key is held in the size
 * box. The size, family and fit-mode menu items set the matching combo box's SelectedItem, so each
 * of those changes is applied only by the combo box's SelectionChanged handler.
 */
using FontFamilyInfo = DYMO.CALROREX.FontFamilyInfo;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DYMO.CALROREX.Properties;

namespace DYMO.CALROREX
{
    public partial class MainWindow
    {
        /// <summary>
        /// Enables every text-formatting control and attaches its handlers. It must be paired with
        /// InplaceEditor_FinitToolbar: a second call without the matching Finit attaches each
        /// handler twice, and each change would then be applied twice.
        /// </summary>
        private void InplaceEditor_InitToolbar()
        {
            SetupFontFamilyComboBoxBindings();
            // The toolbar is refreshed before any handler is attached, so the combo box and toggle
            // changes made by this first refresh cannot reach the handlers below and alter the
            // text.
            InplaceEditor_UpdateToolbar();

            this.FontSizeComboBox.IsEnabled = true;
            // The same focus handler is attached to the size, family and fit-mode combo boxes.
            // Focus moving from any of them to somewhere outside the toolbar and editor ends the
            // edit.
            this.FontSizeComboBox.LostKeyboardFocus += InplaceEditor_LostKeyboardFocus;
            this.FontSizeComboBox.SelectionChanged += InplaceEditor_FontSizeComboBox_SelectionChanged;
            this.FontSizeComboBox.KeyDown += InplaceEditor_FontSizeComboBox_KeyDown;
            this.FontSizeComboBox.KeyUp += InplaceEditor_FontSizeComboBox_KeyUp;
            // After a drop-down closes, focus goes back to the editor so that typing continues in
            // the text.
            this.FontSizeComboBox.DropDownClosed += InplaceEditor_ComboBox_DropDownClosed;

            this.FormatFontSizeMenuItem.IsEnabled = true;
            this.FormatFontSizeMenuItem.Click += InplaceEditor_FormatFontSizeMenuItem_Click;
            this.FormatFontSizeMenuItem.SubmenuOpened += InplaceEditor_FormatFontSizeMenuItem_SubmenuOpened;
            // Submenu item containers are created lazily. Check marks can be set only once the
            // containers exist, so they are also refreshed when generation finishes.
            this.FormatFontSizeMenuItem.ItemContainerGenerator.StatusChanged += InplaceEditor_FormatFontSizeMenuItemContainerGenerator_StatusChanged;

            this.DecreaseFontSizeToolbarButton.IsEnabled = true;
            this.DecreaseFontSizeToolbarButton.Click += DecreaseFontSizeToolbarButton_Click;
            this.IncreaseFontSizeToolbarButton.IsEnabled = true;
            this.IncreaseFontSizeToolbarButton.Click += IncreaseFontSizeToolbarButton_Click;
            
            this.FontFamilyComboBox.IsEnabled = true;
            this.FontFamilyComboBox.LostKeyboardFocus += InplaceEditor_LostKeyboardFocus;
            this.FontFamilyComboBox.SelectionChanged += InplaceEditor_FontFamilyComboBox_SelectionChanged;
            this.FontFamilyComboBox.DropDownClosed += InplaceEditor_ComboBox_DropDownClosed;
            
            this.FormatFontFamilyMenuItem.IsEnabled = true;
            this.FormatFontFamilyMenuItem.Click += InplaceEditor_FormatFontFamilyMenuItem_Click;

            // TextFitMode
            this.TextFitComboBox.IsEnabled = true;
            this.TextFitComboBox.LostKeyboardFocus += InplaceEditor_LostKeyboardFocus;
            this.TextFitComboBox.SelectionChanged += InplaceEditor_TextFitComboBox_SelectionChanged;
            this.TextFitComboBox.DropDownClosed += InplaceEditor_ComboBox_DropDownClosed;
            
            this.FormatTextFitModeMenuItem.IsEnabled = true;
            this.FormatTextFitModeMenuItem.Click += InplaceEditor_TextFitModeMenuItem_Click;
            this.FormatTextFitModeMenuItem.SubmenuOpened += InplaceEditor_TextFitModeMenuItem_SubmenuOpened;
            this.FormatTextFitModeMenuItem.ItemContainerGenerator.StatusChanged += InplaceEditor_TextFitModeMenuItemContainerGenerator_StatusChanged;

            // Bold
            this.BoldButton.IsEnabled = true;
            this.BoldButton.Checked += InplaceEditor_Bold_Checked;
            this.BoldButton.Unchecked += InplaceEditor_Bold_Unchecked;

            this.FormatBoldMenuItem.IsEnabled = true;
            // The Bold, Italic, Underline and Strikeout menu items share one click handler. That
            // handler only flips the item's IsChecked and refocuses the editor; it does not change
            // the text's formatting itself.
            this.FormatBoldMenuItem.Click += InplaceEditor_MenuItemToggleIsChecked;

            // Italic
            this.ItalicButton.IsEnabled = true;
            this.ItalicButton.Checked += InplaceEditor_ItalicButton_Checked;
            this.ItalicButton.Unchecked += InplaceEditor_ItalicButton_Unchecked;

            this.FormatItalicMenuItem.IsEnabled = true;
            this.FormatItalicMenuItem.Click += InplaceEditor_MenuItemToggleIsChecked;

            // Underline
            this.UnderlineButton.IsEnabled = true;
            this.UnderlineButton.Checked += InplaceEditor_UnderlineButton_Checked;
            this.UnderlineButton.Unchecked += InplaceEditor_UnderlineButton_Unchecked;

            this.FormatUnderlineMenuItem.IsEnabled = true;
            this.FormatUnderlineMenuItem.Click += InplaceEditor_MenuItemToggleIsChecked;

            // Strike-out
            this.StrikeoutButton.IsEnabled = true;
            this.StrikeoutButton.Checked += InplaceEditor_StrikeoutButton_Checked;
            this.StrikeoutButton.Unchecked += InplaceEditor_StrikeoutButton_Unchecked;

            this.FormatStrikeoutMenuItem.IsEnabled = true;
            this.FormatStrikeoutMenuItem.Click += InplaceEditor_MenuItemToggleIsChecked;

            // Horiz align
            this.HorizAlignToolbarMenuItem.IsEnabled = true;

            this.HorizAlignLeftButton.IsEnabled = true;
            this.HorizAlignLeftButton.Checked += InplaceEditor_TextHorizontalAlignButton_Checked;

            this.FormatHorizAlignLeftMenuItem.IsEnabled = true;
            // The alignment menu items use a radio-style handler: a click checks the item, and
            // clicking an item that is already checked leaves it checked.
            this.FormatHorizAlignLeftMenuItem.Click += InplaceEditor_MenuItemRadioBtnSelected;

            this.HorizAlignCenterButton.IsEnabled = true;
            this.HorizAlignCenterButton.Checked += InplaceEditor_TextHorizontalAlignButton_Checked;

            this.FormatHorizAlignCenterMenuItem.IsEnabled = true;
            this.FormatHorizAlignCenterMenuItem.Click += InplaceEditor_MenuItemRadioBtnSelected;

            this.HorizAlignRightButton.IsEnabled = true;
            this.HorizAlignRightButton.Checked += InplaceEditor_TextHorizontalAlignButton_Checked;

            this.FormatHorizAlignRightMenuItem.IsEnabled = true;
            this.FormatHorizAlignRightMenuItem.Click += InplaceEditor_MenuItemRadioBtnSelected;

            this.HorizAlignCenterBlockButton.IsEnabled = true;
            this.HorizAlignCenterBlockButton.Checked += InplaceEditor_TextHorizontalAlignButton_Checked;

            this.FormatHorizAlignCenterBlockMenuItem.IsEnabled = true;
            this.FormatHorizAlignCenterBlockMenuItem.Click += InplaceEditor_MenuItemRadioBtnSelected;

            // Vert align
            this.VertAlignToolbarMenuItem.IsEnabled = true;

            this.VertAlignTopButton.IsEnabled = true;
            this.VertAlignTopButton.Checked += InplaceEditor_TextVerticalAlignButton_Checked;

            this.FormatVertAlignTopMenuItem.IsEnabled = true;
            this.FormatVertAlignTopMenuItem.Click += InplaceEditor_MenuItemRadioBtnSelected;

            this.VertAlignMiddleButton.IsEnabled = true;
            this.VertAlignMiddleButton.Checked += InplaceEditor_TextVerticalAlignButton_Checked;

            this.FormatVertAlignMiddleMenuItem.IsEnabled = true;
            this.FormatVertAlignMiddleMenuItem.Click += InplaceEditor_MenuItemRadioBtnSelected;

            this.VertAlignBottomButton.IsEnabled = true;
            this.VertAlignBottomButton.Checked += InplaceEditor_TextVerticalAlignButton_Checked;

            this.FormatVertAlignBottomMenuItem.IsEnabled = true;
            this.FormatVertAlignBottomMenuItem.Click += InplaceEditor_MenuItemRadioBtnSelected;
            
            // Editor selection changes are subscribed last, once every control is enabled and
            // wired.
            InplaceEditor.SelectionChanged += InplaceEditor_SelectionChanged;
        }
        
        /// <summary>
        /// Mirror of InplaceEditor_InitToolbar. Each subscription made there has a matching removal
        /// here; a removal left out keeps that handler attached after editing ends and doubles it
        /// on the next Init.
        /// </summary>
        private void InplaceEditor_FinitToolbar()
        {
            this.FontSizeComboBox.IsEnabled = false;
            this.FontSizeComboBox.LostKeyboardFocus -= InplaceEditor_LostKeyboardFocus;
            this.FontSizeComboBox.SelectionChanged -= InplaceEditor_FontSizeComboBox_SelectionChanged;
            this.FontSizeComboBox.KeyDown -= InplaceEditor_FontSizeComboBox_KeyDown;
            this.FontSizeComboBox.KeyUp -= InplaceEditor_FontSizeComboBox_KeyUp;
            this.FontSizeComboBox.DropDownClosed -= InplaceEditor_ComboBox_DropDownClosed;

            this.FormatFontSizeMenuItem.IsEnabled = false;
            this.FormatFontSizeMenuItem.Click -= InplaceEditor_FormatFontSizeMenuItem_Click;
            this.FormatFontSizeMenuItem.SubmenuOpened -= InplaceEditor_FormatFontSizeMenuItem_SubmenuOpened;
            this.FormatFontSizeMenuItem.ItemContainerGenerator.StatusChanged -= InplaceEditor_FormatFontSizeMenuItemContainerGenerator_StatusChanged;
            
            this.DecreaseFontSizeToolbarButton.IsEnabled = false;
            this.DecreaseFontSizeToolbarButton.Click -= DecreaseFontSizeToolbarButton_Click;
            this.IncreaseFontSizeToolbarButton.IsEnabled = false;
            this.IncreaseFontSizeToolbarButton.Click -= IncreaseFontSizeToolbarButton_Click;
            
            this.FontFamilyComboBox.IsEnabled = false;
            this.FontFamilyComboBox.LostKeyboardFocus -= InplaceEditor_LostKeyboardFocus;
            this.FontFamilyComboBox.SelectionChanged -= InplaceEditor_FontFamilyComboBox_SelectionChanged;
            this.FontFamilyComboBox.DropDownClosed -= InplaceEditor_ComboBox_DropDownClosed;
    
            this.FormatFontFamilyMenuItem.IsEnabled = false;
            this.FormatFontFamilyMenuItem.Click -= InplaceEditor_FormatFontFamilyMenuItem_Click;

            this.TextFitComboBox.IsEnabled = false;
            this.TextFitComboBox.LostKeyboardFocus -= InplaceEditor_LostKeyboardFocus;
            this.TextFitComboBox.SelectionChanged -= InplaceEditor_TextFitComboBox_SelectionChanged;
            this.TextFitComboBox.DropDownClosed -= InplaceEditor_ComboBox_DropDownClosed;

            this.FormatTextFitModeMenuItem.IsEnabled = false;
            this.FormatTextFitModeMenuItem.Click -= InplaceEditor_TextFitModeMenuItem_Click;
            this.FormatTextFitModeMenuItem.SubmenuOpened -= InplaceEditor_TextFitModeMenuItem_SubmenuOpened;
            this.FormatTextFitModeMenuItem.ItemContainerGenerator.StatusChanged -= InplaceEditor_TextFitModeMenuItemContainerGenerator_StatusChanged;

            // Bold
            this.BoldButton.IsEnabled = false;
            this.BoldButton.Checked -= InplaceEditor_Bold_Checked;
            this.BoldButton.Unchecked -= InplaceEditor_Bold_Unchecked;

            this.FormatBoldMenuItem.IsEnabled = false;
            this.FormatBoldMenuItem.Click -= InplaceEditor_MenuItemToggleIsChecked;

            // Italic
            this.ItalicButton.IsEnabled = false;
            this.ItalicButton.Checked -= InplaceEditor_ItalicButton_Checked;
            this.ItalicButton.Unchecked -= InplaceEditor_ItalicButton_Unchecked;

            this.FormatItalicMenuItem.IsEnabled = false;
            this.FormatItalicMenuItem.Click -= InplaceEditor_MenuItemToggleIsChecked;

            // Underline
            this.UnderlineButton.IsEnabled = false;
            this.UnderlineButton.Checked -= InplaceEditor_UnderlineButton_Checked;
            this.UnderlineButton.Unchecked -= InplaceEditor_UnderlineButton_Unchecked;

            this.FormatUnderlineMenuItem.IsEnabled = false;
            this.FormatUnderlineMenuItem.Click -= InplaceEditor_MenuItemToggleIsChecked;

            // Strike-out
            this.StrikeoutButton.IsEnabled = false;
            this.StrikeoutButton.Checked -= InplaceEditor_StrikeoutButton_Checked;
            this.StrikeoutButton.Unchecked -= InplaceEditor_StrikeoutButton_Unchecked;

            this.FormatStrikeoutMenuItem.IsEnabled = false;
            this.FormatStrikeoutMenuItem.Click -= InplaceEditor_MenuItemToggleIsChecked;

            // Horiz align
            this.HorizAlignToolbarMenuItem.IsEnabled = false;

            this.HorizAlignLeftButton.IsEnabled = false;
            this.HorizAlignLeftButton.Checked -= InplaceEditor_TextHorizontalAlignButton_Checked;

            this.FormatHorizAlignLeftMenuItem.IsEnabled = false;
            this.FormatHorizAlignLeftMenuItem.Click -= InplaceEditor_MenuItemRadioBtnSelected;

            this.HorizAlignCenterButton.IsEnabled = false;
            this.HorizAlignCenterButton.Checked -= InplaceEditor_TextHorizontalAlignButton_Checked;

            this.FormatHorizAlignCenterMenuItem.IsEnabled = false;
            this.FormatHorizAlignCenterMenuItem.Click -= InplaceEditor_MenuItemRadioBtnSelected;

            this.HorizAlignRightButton.IsEnabled = false;
            this.HorizAlignRightButton.Checked -= InplaceEditor_TextHorizontalAlignButton_Checked;

            this.FormatHorizAlignRightMenuItem.IsEnabled = false;
            this.FormatHorizAlignRightMenuItem.Click -= InplaceEditor_MenuItemRadioBtnSelected;

            this.HorizAlignCenterBlockButton.IsEnabled = false;
            this.HorizAlignCenterBlockButton.Checked -= InplaceEditor_TextHorizontalAlignButton_Checked;

            this.FormatHorizAlignCenterBlockMenuItem.IsEnabled = false;
            this.FormatHorizAlignCenterBlockMenuItem.Click -= InplaceEditor_MenuItemRadioBtnSelected;

            // Vert align
            this.VertAlignToolbarMenuItem.IsEnabled = false;

            this.VertAlignTopButton.IsEnabled = false;
            this.VertAlignTopButton.Checked -= InplaceEditor_TextVerticalAlignButton_Checked;

            this.FormatVertAlignTopMenuItem.IsEnabled = false;
            this.FormatVertAlignTopMenuItem.Click -= InplaceEditor_MenuItemRadioBtnSelected;

            this.VertAlignMiddleButton.IsEnabled = false;
            this.VertAlignMiddleButton.Checked -= InplaceEditor_TextVerticalAlignButton_Checked;

            this.FormatVertAlignMiddleMenuItem.IsEnabled = false;
            this.FormatVertAlignMiddleMenuItem.Click -= InplaceEditor_MenuItemRadioBtnSelected;

            this.VertAlignBottomButton.IsEnabled = false;
            this.VertAlignBottomButton.Checked -= InplaceEditor_TextVerticalAlignButton_Checked;
            this.FormatVertAlignBottomMenuItem.IsEnabled = false;
            this.FormatVertAlignBottomMenuItem.Click -= InplaceEditor_MenuItemRadioBtnSelected;
            
            InplaceEditor.SelectionChanged -= InplaceEditor_SelectionChanged;
        }
        
        #region "Focus"
        
        /// <summary>
        /// Decides whether losing focus from a toolbar combo box ends in-place editing. Moving to a
        /// SymbolForm or SymbolPanel keeps the edit open and marks the event handled. The edit is
        /// closed and the symbol form updated only when the new focus is not a toolbar control, not
        /// the editor itself, and the toolbar's overflow panel is closed.
        /// </summary>
        private void InplaceEditor_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (e.NewFocus != null)
            {
                // The comparison uses exact types, so a subclass of SymbolForm or SymbolPanel does
                // not match and falls through to the check below.
                if (e.NewFocus.GetType() == typeof(SymbolForm) || e.NewFocus.GetType() == typeof(SymbolPanel))
                {
                    e.Handled = true;
                    return;
                }
            }

            // When NewFocus is null, the symbol check above is skipped and this condition alone
            // decides whether editing closes.
            if (!InplaceEditor_IsEditorToolbarControl(e.NewFocus) && e.NewFocus !=InplaceEditor && !EditToolbar.IsOverflowOpen)
            {
               InplaceEditor_CloseEdit(true);
               UpdateInsertSymbolForm(false);
            }
        }
        
        #endregion
        
        #region "FontSize"
        
        /// <summary>
        /// Applies a size picked from the size combo box. It returns early if no item was added, if
        /// a key is held in the box (arrow keys can move the selection while the user types), or if
        /// the toolbar is being refreshed. After the size is set, focus goes back to the editor.
        /// </summary>
        private void InplaceEditor_FontSizeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0 || _isFontSizeComboBoxKeyDown || _isUpdateTextToolbar)
                return;

            var text = e.AddedItems[0] as string;
            if (text == null)
                return;

            InplaceEditor_UpdateSelectionFontSize(text);
            InplaceEditor.Focus();
        }
        
        /// <summary>
        /// Parses the text as a point size with the current culture and clamps it to 4..999 points.
        /// When clamping changes the value, the combo box text is rewritten to match. For example,
        /// "1200" becomes 999 and the box shows "999", while "2" becomes 4. Text that does not
        /// parse changes nothing.
        /// </summary>
        private void InplaceEditor_UpdateSelectionFontSize(string fontSize)
        {
            double size;
            if (Double.TryParse(fontSize, out size))
            {
                double newSize = Math.Max(4d, Math.Min(999d, size));
                
                if (newSize != size)
                {
                    FontSizeComboBox.Text = newSize.ToString();
                    size = newSize;
                }
                
                // The WPF FontSize property is measured in device-independent pixels, so the point
                // value is converted before it is applied to the selection.
                SetSelectionProperty(InplaceEditor.Selection, TextElement.FontSizeProperty, Utils.PointsToDip(size));
            }
        }
        
        private void InplaceEditor_FontSizeComboBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Releasing a key ends the typing state that SelectionChanged checks.
            _isFontSizeComboBoxKeyDown = false;
        }

        /// <summary>
        /// Marks the size box as being typed in so that SelectionChanged does not apply half-typed
        /// values. Return applies the typed text, while Escape only leaves the box without changing
        /// the selection.
        /// </summary>
        private void InplaceEditor_FontSizeComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            _isFontSizeComboBoxKeyDown = true;
            if (e.Key == Key.Escape || e.Key == Key.Return)
            {
                if (e.Key == Key.Return)
                {
                    InplaceEditor_UpdateSelectionFontSize(FontSizeComboBox.Text);
                }

                InplaceEditor.Focus();
                // Focus has just moved to the editor, so the matching KeyUp may not reach the
                // combo box. The flag is therefore cleared here, or later size picks would be
                // ignored.
                _isFontSizeComboBoxKeyDown = false;
                e.Handled = true;

            }
        }
        
        private void InplaceEditor_FormatFontSizeMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Click bubbles up from the chosen submenu entry, so OriginalSource is that entry and
            // not the parent Format menu item.
            var clickedMenuItem = e.OriginalSource as MenuItem;
            // Setting SelectedItem raises the combo box's SelectionChanged, which applies the
            // size.
            FontSizeComboBox.SelectedItem = clickedMenuItem.Header;
        }
        
        /// <summary>
        /// Checks the submenu entry whose string equals the given size and unchecks the rest. The
        /// match is exact string equality, so "12" and "12.0" do not match. Entries whose
        /// containers do not exist yet are skipped, and are handled later by the StatusChanged
        /// handler.
        /// </summary>
        private void InplaceEditor_UpdateFormatFontSizeItemsIsCheckedState(string fontSize)
        {
            // The loop casts each menu item to string, so the submenu's items are expected to be
            // strings.
            foreach (string item in FormatFontSizeMenuItem.Items)
            {
                var menuItem = FormatFontSizeMenuItem.ItemContainerGenerator.ContainerFromItem(item) as MenuItem;
                if (menuItem != null)
                {
                    menuItem.IsChecked = item == fontSize;
                }
            }  
        }
        
        private void InplaceEditor_FormatFontSizeMenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            // Each time the submenu opens, its check marks are synced to the text currently in the
            // size box.
            InplaceEditor_UpdateFormatFontSizeItemsIsCheckedState(FontSizeComboBox.Text);
        }
        
        private void InplaceEditor_FormatFontSizeMenuItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            // Only the ContainersGenerated status guarantees that ContainerFromItem returns the
            // MenuItem instances.
            if (FormatFontSizeMenuItem.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                InplaceEditor_UpdateFormatFontSizeItemsIsCheckedState(FontSizeComboBox.Text);
            }
        }
        
        private void DecreaseFontSizeToolbarButton_Click(object sender, RoutedEventArgs e)
        {
            // FontSizes.Decrease and FontSizes.Increase are passed as point-to-point functions
            // that compute the next size.
            IncreaseDecreaseFontSizeToolbarButton_Click(FontSizes.Decrease);
        }

        private void IncreaseFontSizeToolbarButton_Click(object sender, RoutedEventArgs e)
        {
            IncreaseDecreaseFontSizeToolbarButton_Click(FontSizes.Increase);
        }

        /// <summary>
        /// Applies a size-step function in one of two places. While the editor is visible, it
        /// changes the editor selection, refreshes the toolbar to show the new size, and refocuses
        /// the editor. Otherwise it changes every selected label object and refreshes the object
        /// preview. When _selectedObjs is null, nothing happens.
        /// </summary>
        private void IncreaseDecreaseFontSizeToolbarButton_Click(Func<double, double> changeFunc)
        {
            if (InplaceEditor.IsVisible)
            {
                ChangeSelectionFontSize(InplaceEditor.Selection, changeFunc);
                InplaceEditor_UpdateToolbar();
                InplaceEditor.Focus();
            }
            else
            {
                if(_selectedObjs != null)
                {
                    ChangeObjectsFontSize(_selectedObjs.Select(oi => oi.LabelObject), changeFunc);
                    ObjectEditor_RefreshPreview(true);
                }
            }
        }

        /// <summary>
        /// Resizes each object in one of two ways. Objects that hold styled text have each run
        /// resized; other objects that expose a single point size have that size changed. The
        /// styled-text check comes first, so an object that implements both interfaces takes only
        /// the styled path. Objects that implement neither are left unchanged.
        /// </summary>
        private static void ChangeObjectsFontSize(IEnumerable<LabelObject> objs, Func<double, double> changeFunc)
        {
            foreach (var obj in objs)
            {
                var styledTextObj = obj as IStyledTextInplaceEditable;
                if (styledTextObj != null)
                {
                    styledTextObj.DymoTextBlock.StyledText = ChangeStyledTextFontSize(styledTextObj.DymoTextBlock.StyledText, changeFunc);
                }
                else
                {
                    var textPropsObj = obj as ITextPropertiesEditable;
                    if (textPropsObj != null)
                    {
                        textPropsObj.FontSizeInPoints = changeFunc.Invoke(textPropsObj.FontSizeInPoints);
                    }
                }
            }    
        }
        
        /// <summary>
        /// Rebuilds the styled text run by run. Each run keeps its string, font name, composite
        /// style and color, and only its point size goes through changeFunc. For example, with a
        /// function that adds 2, runs of 10 pt and 14 pt become 12 pt and 16 pt, so their
        /// difference in size is kept. The input is not modified.
        /// </summary>
        private static StyledText ChangeStyledTextFontSize(StyledText styledText, Func<double, double> changeFunc)
        {
            // new size
            var newStyledText = new StyledTextBuilder();
            foreach (var el in styledText.Elements)
            {
                newStyledText.Append(el.String,
                    new TextStyle(new FontInfo(
                        el.Attributes.FontInfo.Name,
                        changeFunc.Invoke(el.Attributes.FontInfo.SizeInPoints),
                        el.Attributes.FontInfo.CompositStyle,
                        true),
                        el.Attributes.TextColor));
            }
            return newStyledText.StyledText;
        }

        /// <summary>
        /// Resizes the editor selection and returns at once for a null selection.
        /// </summary>
        private void ChangeSelectionFontSize(TextRange selection, Func<double, double> changeFunc)
        {
            if (selection == null)
                return;

            var selStyledText = DymoRichTextBox.ToStyledText(selection.Start, selection.End);
            // On a selection with mixed sizes, GetPropertyValue does not return a single double.
            // So only an empty or uniform selection reads one size here, converts it from DIPs to
            // points, applies the function, and writes it back in DIPs.
            if (selection.IsEmpty || StyledTextUtils.IsUniformFontSize(selStyledText))
            {
                // only one font size
                double size = Utils.DipToPoints((double) selection.GetPropertyValue(TextElement.FontSizeProperty));
                var newSize = changeFunc.Invoke(size);
                SetSelectionProperty(selection, TextElement.FontSizeProperty, Utils.PointsToDip(newSize));
                return;
            }

            // several font sizes
            var newText = ChangeStyledTextFontSize(selStyledText, changeFunc);
            
            // convert it to flow document
            var fontAttrs = newText.Elements.First().Attributes;
            // Mixed sizes are resized per run in the styled text and turned back into a flow
            // document. The first run's attributes, the editor's horizontal alignment and its flow
            // direction are used as the base for the conversion.
            var newFlowDocument = DymoRichTextBox.StyledTextToFlowDocument2(newText, fontAttrs, this.InplaceEditor.TextHorizontalAlignment, this.InplaceEditor.FlowDirection);
            var newContent = new TextRange(newFlowDocument.ContentStart, newFlowDocument.ContentEnd);
            
            // load the converted flow document
            var memStr = new System.IO.MemoryStream();
            // The rebuilt content is serialized as XAML so that TextRange.Load can replace the
            // selection with it while each run keeps its own formatting.
            newContent.Save(memStr, DataFormats.Xaml);
            // Load reads from the stream's current position, so the stream is rewound after Save.
            // Without this, nothing would be read.
            memStr.Position = 0;
            selection.Load(memStr, DataFormats.Xaml);
        }
        
        #endregion
        
        #region "FontFamily"
        
        /// <summary>
        /// Applies a family picked in the family combo box. It is skipped if no item was added, if
        /// that combo box's own selection handling is already running, or if the toolbar is being
        /// refreshed. Items that are not FontFamilyInfo are ignored.
        /// </summary>
        private void InplaceEditor_FontFamilyComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0 || _isInsideFontsComboBox_SelectionChanged || _isUpdateTextToolbar)
                return;

            var selectedFontFamily = e.AddedItems[0] as FontFamilyInfo;
            if (selectedFontFamily == null)
                return;

            InplaceEditor_UpdateSelectionFontFamily(selectedFontFamily);
        }
        
        private void InplaceEditor_UpdateSelectionFontFamily(FontFamilyInfo fontInfo)
        {
            // Only the family is set on the selection; the size and other properties of each run
            // are left as they are.
            SetSelectionProperty(InplaceEditor.Selection, TextElement.FontFamilyProperty, fontInfo.FontFamily);
        }
        
        private void InplaceEditor_ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            this.InplaceEditor.Focus();
        }

        /// <summary>
        /// Same route as the size menu: setting the family combo box's SelectedItem to the clicked
        /// entry's header lets the combo box's SelectionChanged apply the family.
        /// </summary>
        private void InplaceEditor_FormatFontFamilyMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var clickedMenuItem = e.OriginalSource as MenuItem;
            FontFamilyComboBox.SelectedItem = clickedMenuItem.Header;
        }

        #endregion
        
        #region "TextFitMode"
        
        /// <summary>
        /// Applies a fit mode picked in the fit-mode combo box, unless the toolbar is being
        /// refreshed. Items that are not TextFitModeInfo are ignored.
        /// </summary>
        private void InplaceEditor_TextFitComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0 || _isUpdateTextToolbar)
                return;

            var selectedTextFitMode = e.AddedItems[0] as TextFitModeInfo;
            if (selectedTextFitMode == null)
                return;

            InplaceEditor_UpdateTextFitMode(selectedTextFitMode);
        }
        
        /// <summary>
        /// Check marks use reference equality, so an entry is checked only when it is the very
        /// instance passed in. The TextFitModeEnum.Default lookup must therefore return the same
        /// objects that fill the menu.
        /// </summary>
        private void InplaceEditor_UpdateTextFitMenuItemsIsCheckedState(TextFitModeInfo textFitModeInfo)
        {
            foreach (TextFitModeInfo item in FormatTextFitModeMenuItem.Items)
            {
                var menuItem = FormatTextFitModeMenuItem.ItemContainerGenerator.ContainerFromItem(item) as MenuItem;
                if (menuItem != null)
                {
                    menuItem.IsChecked = ((object)item == (object)textFitModeInfo);
                }
            }  
        }
        
        private void InplaceEditor_UpdateTextFitMode(TextFitModeInfo textFitModeInfo)
        {
            // The fit mode is a property of the whole editor, not of the selected text.
            InplaceEditor.TextFitMode = textFitModeInfo.TextFitMode;
        }
        
        private void InplaceEditor_TextFitModeMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var clickedMenuItem = e.OriginalSource as MenuItem;
            TextFitComboBox.SelectedItem = clickedMenuItem.Header;
        }
        
        private void InplaceEditor_TextFitModeMenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            // Maps the editor's current fit mode to its TextFitModeInfo entry and checks that
            // entry when the submenu opens.
            InplaceEditor_UpdateTextFitMenuItemsIsCheckedState(TextFitModeEnum.Default[InplaceEditor.TextFitMode]);
        }
        
        private void InplaceEditor_TextFitModeMenuItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (FormatTextFitModeMenuItem.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                InplaceEditor_UpdateTextFitMenuItemsIsCheckedState(TextFitModeEnum.Default[InplaceEditor.TextFitMode]);
            }
        }
        #endregion
        
        
        #region "Bold"

        /// <summary>
        /// Toggling the Bold button sets the selection to Bold, and unchecking it sets Normal. Both
        /// are skipped while the toolbar is being refreshed, so that showing the selection's state
        /// on the button does not rewrite the text.
        /// </summary>
        private void InplaceEditor_Bold_Checked(object sender, RoutedEventArgs e)
        {
            if (_isUpdateTextToolbar)
                return;

            InplaceEditor_UpdateSelectionFontWeight(FontWeights.Bold);
            InplaceEditor.Focus();
        }

        private void InplaceEditor_Bold_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_isUpdateTextToolbar)
                return;

            InplaceEditor_UpdateSelectionFontWeight(FontWeights.Normal);
            InplaceEditor.Focus();
        }
        
        private void InplaceEditor_MenuItemToggleIsChecked(object sender, RoutedEventArgs e)
        {
            // The handler is attached directly to each Format toggle item, so sender is the
            // clicked item itself.
            MenuItem item = sender as MenuItem;
            item.IsChecked = !item.IsChecked;
            this.InplaceEditor.Focus();
        }
        
        /// <summary>
        /// Radio-style selection: a click checks the item if it is not already checked, and never
        /// unchecks it.
        /// </summary>
        private void InplaceEditor_MenuItemRadioBtnSelected(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if(!item.IsChecked)
            {
                item.IsChecked = true;
            }
            this.InplaceEditor.Focus();
        }
        
        private void InplaceEditor_UpdateSelectionFontWeight(FontWeight value)
        {
            // The weight is applied to the current editor selection through the shared
            // SetSelectionProperty helper.
            SetSelectionProperty(InplaceEditor.Selection, TextElement.FontWeightProperty, value);
        }
        #endregion

        #region "Italic"

        /// <summary>
        /// Italic is applied when the Italic button is checked, except while the toolbar is being
        /// refreshed.
        /// </summary>
        private void InplaceEditor_ItalicButton_Checked(object sender, RoutedEventArgs e)
        {
            if (_isUpdateTextToolbar)
                return;

            InplaceEditor_UpdateSelectionFontStyle(FontStyles.Italic);
        }
        #endregion
    }
}
