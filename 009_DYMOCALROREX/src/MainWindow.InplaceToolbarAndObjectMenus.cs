/*
 * Connects the text-formatting toolbar to the in-place rich text editor, and builds the command
 * bindings, context menus and keyboard handling for the label object editor. The toolbar's toggle
 * and alignment handlers write font style, decorations and alignment into the editor's selection
 * or into the editor itself. InplaceEditor_UpdateToolbar works the other way: on each selection
 * change it reads the selection's formatting back into those controls. While it does so it sets
 * the shared flag _isUpdateTextToolbar, and the handlers return early on that flag, so the
 * IsChecked writes it makes are not applied back to the text. InitObjectEditor has to run before
 * ObjectEditor_UpdateContextMenusStrings, because it creates the menu items whose headers that
 * method refreshes.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using DYMO.CALROREX.Runtime;

using System.ComponentModel;
using DYMO.Common;
using System.Security.Cryptography;

using System.Windows.Resources;
using System.Windows.Interop;
using DYMO.AddressFixer;
using System.Net.NetworkInformation;
using System.Windows.Markup;
using System.Security.Principal;
using Microsoft.Win32;
using TextAlignment = DYMO.CALROREX.Runtime.TextAlignment;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        #region ObjEditor in-place editing

        /// <summary>
        /// Runs when the italic toggle is cleared and sets Normal on the selection. The early
        /// return on _isUpdateTextToolbar stops InplaceEditor_UpdateToolbar's own IsChecked writes
        /// from turning into formatting changes.
        /// </summary>
        private void InplaceEditor_ItalicButton_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (_isUpdateTextToolbar)
                return;
            InplaceEditor_UpdateSelectionFontStyle(FontStyles.Normal);
        }
        
        /// <summary>
        /// Goes through SetSelectionProperty, so the style is applied to the current selection
        /// range of InplaceEditor.
        /// </summary>
        private void InplaceEditor_UpdateSelectionFontStyle(FontStyle value)
        {
            SetSelectionProperty(InplaceEditor.Selection, TextBlock.FontStyleProperty, value);
        }
        
        /// <summary>
        /// Passes the stock underline set to the replace helper, which keeps any other decorations
        /// the selection already has, such as strikethrough.
        /// </summary>
        private void InplaceEditor_UnderlineButton_Checked(object sender, RoutedEventArgs e)
        {
            if (_isUpdateTextToolbar)
                return;
            InplaceEditor_UnderlineSelectionTextDecoration(TextDecorations.Underline);
        }
        
        private void InplaceEditor_UnderlineButton_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_isUpdateTextToolbar)
                return;
            // Null removes the underline from the selected text.
            InplaceEditor_UnderlineSelectionTextDecoration(null);
        }
        
        /// <summary>
        /// The value replaces the selection's underline decorations and keeps the others; null
        /// removes the underline on the range.
        /// </summary>
        private void InplaceEditor_UnderlineSelectionTextDecoration(TextDecorationCollection value)
        {
            InplaceEditor_ReplaceSelectionTextDecoration(TextDecorationLocation.Underline, value);
        }

        /// <summary>
        /// Builds the new decoration set from two parts: the selection's current decorations minus
        /// every entry at the given location, followed by the entries of value. Example: a
        /// selection with underline and strikethrough, location Underline, value null, ends with
        /// only strikethrough. When the selection mixes decorations, TextRange.GetPropertyValue
        /// returns DependencyProperty.UnsetValue, the as-cast yields null, and the result holds
        /// only value.
        /// </summary>
        private void InplaceEditor_ReplaceSelectionTextDecoration(TextDecorationLocation location, TextDecorationCollection value)
        {
            // A new collection is built instead of editing the one read from the selection, which
            // can be a shared frozen instance such as TextDecorations.Underline.
            TextDecorationCollection result = new TextDecorationCollection();
            TextDecorationCollection current = InplaceEditor.Selection.GetPropertyValue(Run.TextDecorationsProperty) as TextDecorationCollection;
            if (current != null)
            {
                foreach (TextDecoration d in current)
                {
                    if (d.Location != location)
                        result.Add(d);
                }
            }
            if (value != null)
            {
                foreach (TextDecoration d in value)
                    result.Add(d);
            }
            // The same result is applied to the whole range, so runs that had different
            // decorations all end up with one identical set.
            SetSelectionProperty(InplaceEditor.Selection, Run.TextDecorationsProperty, result);
        }
        
        /// <summary>
        /// Uses the same replace path as underline, but at the Strikethrough location, so an
        /// existing underline is kept.
        /// </summary>
        private void InplaceEditor_StrikeoutButton_Checked(object sender, RoutedEventArgs e)
        {
            if (_isUpdateTextToolbar)
                return;
            InplaceEditor_StrikeoutSelectionTextDecoration(TextDecorations.Strikethrough);
        }
        
        private void InplaceEditor_StrikeoutButton_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_isUpdateTextToolbar)
                return;
            InplaceEditor_StrikeoutSelectionTextDecoration(null);
        }
        
        private void InplaceEditor_StrikeoutSelectionTextDecoration(TextDecorationCollection value)
        {
            InplaceEditor_ReplaceSelectionTextDecoration(TextDecorationLocation.Strikethrough, value);
        }

        /// <summary>
        /// Maps the clicked button to an alignment; a sender that matches none of the four buttons
        /// leaves the default Left.
        /// </summary>
        private void InplaceEditor_TextHorizontalAlignButton_Checked(object sender, RoutedEventArgs e)
        {
            if (_isUpdateTextToolbar)
                return;
            TextAlignment halign = TextAlignment.Left;
            if (sender == HorizAlignLeftButton)
            {
                halign = TextAlignment.Left;
            }
            else if (sender == HorizAlignCenterButton)
            {
                halign = TextAlignment.Center;
            }
            else if (sender == HorizAlignRightButton)
            {
                halign = TextAlignment.Right;
            }
            else if (sender == HorizAlignCenterBlockButton)
            {
                halign = TextAlignment.CenterBlock;
            }
            // Alignment is set on the editor as a whole rather than on the selection, so it covers
            // all of the object's text.
            InplaceEditor.TextHorizontalAlignment = halign;
            // Closing the submenu dismisses the alignment dropdown as soon as a choice is made.
            HorizAlignToolbarMenuItem.IsSubmenuOpen = false;
        }

        /// <summary>
        /// Same pattern as horizontal alignment; a sender that matches none of the three buttons
        /// falls back to Top.
        /// </summary>
        private void InplaceEditor_TextVerticalAlignButton_Checked(object sender, RoutedEventArgs e)
        {
            if (_isUpdateTextToolbar)
                return;
            TextVerticalAlignment vAlign = TextVerticalAlignment.Top;
            if (sender == VertAlignTopButton)
            {
                vAlign = TextVerticalAlignment.Top;
            }
            else if (sender == VertAlignMiddleButton)
            {
                vAlign = TextVerticalAlignment.Middle;
            }
            else if (sender == VertAlignBottomButton)
            {
                vAlign = TextVerticalAlignment.Bottom;
            }
            InplaceEditor.TextVerticalAlignment = vAlign;
            VertAlignToolbarMenuItem.IsSubmenuOpen = false;
        }
        
        /// <summary>
        /// Fires for caret moves as well as range changes, so the toolbar always shows the
        /// formatting at the current caret or selection.
        /// </summary>
        private void InplaceEditor_SelectionChanged(object sender, RoutedEventArgs e)
        {
            InplaceEditor_UpdateToolbar();
        }
        
        /// <summary>
        /// The flag is reset in finally, so an exception thrown while reading values cannot leave
        /// the toggle handlers permanently ignoring user clicks.
        /// </summary>
        private void InplaceEditor_UpdateToolbar()
        {
            TextSelection selection = InplaceEditor.Selection;
            if (selection == null)
                return;

            _isUpdateTextToolbar = true;
            try
            {
                // styledText is used only to test whether each attribute is uniform across the
                // range. The displayed values are read from selectedItem, the parent of the
                // selection start, and they stand for the whole range only when those uniformity
                // checks pass.
                StyledText styledText = DymoRichTextBox.ToStyledText(selection.Start, selection.End);

                // Font Size
                DependencyObject selectedItem = selection.Start.Parent;
                if (selection.IsEmpty)
                {
                    // An empty selection reads the size at the caret. The value goes through
                    // Utils.DipToPoints and is formatted with F0, so a result of 12.4 shows as
                    // "12".
                    FontSizeComboBox.Text = Utils.DipToPoints((double)selection.GetPropertyValue(
                        TextBlock.FontSizeProperty)).ToString("F0");
                }
                else
                {
                    // Mixed sizes leave the box blank instead of showing the size of the first
                    // run.
                    FontSizeComboBox.Text = StyledTextUtils.IsUniformFontSize(styledText) ? 
                        Utils.DipToPoints((double)selectedItem.GetValue(TextBlock.FontSizeProperty)).ToString("F0") : "";
                }

                // Font Name
                if (StyledTextUtils.IsUniformFontName(styledText))
                {
                    FontFamily fontFamily = selectedItem.GetValue(TextBlock.FontFamilyProperty) as FontFamily;
                    if (fontFamily != null)
                    {
                        // Prefers the family name for the current UI culture and falls back to
                        // Source. Example: with UI culture "de-DE" and FamilyNames holding only an
                        // "en-us" entry, ContainsKey is false and Source is shown.
                        XmlLanguage language = XmlLanguage.GetLanguage(Thread.CurrentThread.CurrentUICulture.Name);
                        string familyName = fontFamily.FamilyNames.ContainsKey(language) ? fontFamily.FamilyNames[language] : string.Empty;
                        if (!string.IsNullOrEmpty(familyName))
                        {
                            FontFamilyComboBox.Text = familyName;
                        }
                        else
                        {
                            FontFamilyComboBox.Text = fontFamily.Source;
                        }
                    }
                    else
                    {
                        FontFamilyComboBox.SelectedIndex = -1;
                    }
                }
                else
                {
                    FontFamilyComboBox.SelectedIndex = -1;
                }

                // Text fit info
                TextFitModeInfo fitModeInfo = TextFitModeEnum.Default[InplaceEditor.TextFitMode];
                TextFitComboBox.SelectedItem = fitModeInfo;

                // Bold Hint
                if (StyledTextUtils.IsUniformBold(styledText))
                {
                    // Only an exact Bold weight checks the button; SemiBold or Black leave it
                    // unchecked.
                    bool isBold = ((FontWeight)selectedItem.GetValue(TextBlock.FontWeightProperty)).Equals(FontWeights.Bold);
                    BoldButton.IsChecked = isBold;
                }
                else
                {
                    BoldButton.IsChecked = false;
                }

                // Italic Hint
                if (StyledTextUtils.IsUniformItalic(styledText))
                {
                    FontStyle fontSyle = (FontStyle)selectedItem.GetValue(TextBlock.FontStyleProperty);
                    // Oblique counts as italic for the toggle, so an oblique face also shows the
                    // button as checked.
                    ItalicButton.IsChecked = fontSyle.Equals(FontStyles.Italic) 
                        || fontSyle.Equals(FontStyles.Oblique);
                }
                else
                {
                    ItalicButton.IsChecked = false;
                }

                // Underline Hint
                if (StyledTextUtils.IsUniformUnderline(styledText))
                {
                    TextDecorationCollection decors = (TextDecorationCollection)selectedItem.GetValue(Run.TextDecorationsProperty);
                    if (decors != null)
                    {
                        // Checks whether the first decoration of the stock underline set appears
                        // in the collection read from the start's parent; a null collection means
                        // no decorations and unchecks the button.
                        UnderlineButton.IsChecked = decors.IndexOf(TextDecorations.Underline[0]) >= 0;
                    }
                    else
                    {
                        UnderlineButton.IsChecked = false;
                    }
                }
                else
                {
                    UnderlineButton.IsChecked = false;
                }
                // StrikeThrough Hint
                if (StyledTextUtils.IsUniformUnderline(styledText))
                {
                    // Reads the same decoration collection as for underline and looks for the
                    // stock strikethrough decoration instead.
                    TextDecorationCollection decors = (TextDecorationCollection)selectedItem.GetValue(Run.TextDecorationsProperty);
                    if (decors != null)
                    {
                        StrikeoutButton.IsChecked = decors.IndexOf(TextDecorations.Strikethrough[0]) >= 0;
                    }
                    else
                    {
                        StrikeoutButton.IsChecked = false;
                    }
                }
                else
                {
                    StrikeoutButton.IsChecked = false;
                }

                // Only the matching button is set to checked here; a value outside the four listed
                // cases leaves every button as it was.
                switch (InplaceEditor.TextHorizontalAlignment)
                {
                    case TextAlignment.Left:
                        HorizAlignLeftButton.IsChecked = true;
                        break;
                    case TextAlignment.Center:
                        HorizAlignCenterButton.IsChecked = true;
                        break;
                    case TextAlignment.Right:
                        HorizAlignRightButton.IsChecked = true;
                        break;
                    case TextAlignment.CenterBlock:
                        HorizAlignCenterBlockButton.IsChecked = true;
                        break;
                    default:
                        // ignore
                        break;
                }
                // Same as horizontal: only the matching button is checked, and other values change
                // nothing.
                switch (InplaceEditor.TextVerticalAlignment)
                {
                    case TextVerticalAlignment.Top:
                        VertAlignTopButton.IsChecked = true;
                        break;
                    case TextVerticalAlignment.Middle:
                        VertAlignMiddleButton.IsChecked = true;
                        break;
                    case TextVerticalAlignment.Bottom:
                        VertAlignBottomButton.IsChecked = true;
                        break;
                    default:
                        // ignore
                        break;
                }
            }
            finally
            {
                _isUpdateTextToolbar = false;
            }
        }

        /// <summary>
        /// Thin generic wrapper over TextRange.ApplyPropertyValue; T only types the argument, and
        /// the value is passed on as an object.
        /// </summary>
        private static void SetSelectionProperty<T>(TextRange selection, DependencyProperty property, T value)
        {
            selection.ApplyPropertyValue(property, value);
        }
        
        /// <summary>
        /// Pure membership test. It returns true for a direct match on one of the listed controls,
        /// for a ContextMenu whose PlacementTarget is InplaceEditor, or for any element that
        /// UiUtils.IsVisualChild reports under the three combo boxes, the three menu items or
        /// EditToolbar.
        /// </summary>
        private bool InplaceEditor_IsEditorToolbarControl(IInputElement focusElement)
        {
            return (focusElement == FontSizeComboBox
                || focusElement == FontFamilyComboBox
                || focusElement == IncreaseFontSizeToolbarButton
                || focusElement == DecreaseFontSizeToolbarButton
                || focusElement == TextFitComboBox
                || focusElement == BoldButton
                || focusElement == ItalicButton
                || focusElement == UnderlineButton
                || focusElement == StrikeoutButton
                || focusElement == HorizAlignLeftButton
                || focusElement == HorizAlignRightButton
                || focusElement == HorizAlignCenterButton
                || focusElement == HorizAlignCenterBlockButton
                || focusElement == VertAlignTopButton
                || focusElement == VertAlignMiddleButton
                || focusElement == VertAlignBottomButton
                || focusElement == EditMenuItem || focusElement == FormatMenuItem
                || focusElement == AddressBookMenuItem || focusElement == InsertMenuItem
                || focusElement == FixAddressToolbarButton || focusElement == UndoToolbarButton
                || focusElement == PasteToolbarButton
                || (focusElement is ContextMenu && ((ContextMenu)focusElement).PlacementTarget == InplaceEditor) 
                || UiUtils.IsVisualChild(focusElement as DependencyObject, FontSizeComboBox)
                || UiUtils.IsVisualChild(focusElement as DependencyObject, FontFamilyComboBox)
                || UiUtils.IsVisualChild(focusElement as DependencyObject, TextFitComboBox)
                || UiUtils.IsVisualChild(focusElement as DependencyObject, EditMenuItem)
                || UiUtils.IsVisualChild(focusElement as DependencyObject, FormatMenuItem)
                || UiUtils.IsVisualChild(focusElement as DependencyObject, AddressBookMenuItem)
                || focusElement == MoreOptionsBtn || focusElement == PasteToolbarButton
                || UiUtils.IsVisualChild(focusElement as DependencyObject, EditToolbar));
        }

        #endregion


        /// <summary>
        /// Reassigns headers from Strings and from the commands' Text. It needs the _cm fields
        /// created by InitObjectEditor, otherwise these assignments throw a NullReferenceException.
        /// </summary>
        private void ObjectEditor_UpdateContextMenusStrings() {
            
            _cmCut.Header = Strings.CmdCut;
            _cmCopy.Header = Strings.CmdCopy;
            _cmPaste.Header = Strings.CmdPaste;
            _cmDelete.Header = Strings.CmdDelete;
            _cmBringToFront.Header = Strings.CmdBringToFront;
            _cmSendToBack.Header = Strings.CmdSendToBack;
            _cmSelAll.Header = Strings.CmdSelectAll;
            _cmDeselAll.Header = Strings.CmdDeselectAll;
            // Both Properties items get the same header, because one instance sits in each context
            // menu.
            _cmObjProperties1.Header = _cmObjProperties2.Header = Strings.CmdProperties;
            _cmInplaceEditMode.Header = Strings.CmdEdit;
            _cmObjectEditMode.Header = Strings.CmdMoveResize;
            _cmAlignObjs.Header = AlignObjectsCommand.Text;
            _cmResizeObjs.Header = ResizeObjectsCommand.Text;
            _cmSaveToAddrBook.Header = SaveIntoAddressBookCommand.Text;
            _cmInsertDefaultReturnAddress.Header = InsertDefaultReturnAddressCommand.Text;
        }

        /// <summary>
        /// Command bindings, and the rotation click handlers attached with them, are added only on
        /// the first call, since their fields stay non-null afterwards. The menu items and both
        /// context menus are rebuilt on every call.
        /// </summary>
        private void InitObjectEditor() {

            // The null check on each binding field keeps repeated calls from adding duplicate
            // bindings to CommandBindings.
            if (_objEditorCutCmdBnd == null) {
                _objEditorCutCmdBnd = new CommandBinding(ApplicationCommands.Cut, ObjectEditor_CutCommand_Executed, ObjectEditor_CutCommand_CanExecute);
                CommandBindings.Add(_objEditorCutCmdBnd);
            }
            if (_objEditorCopyCmdBnd == null) {
                _objEditorCopyCmdBnd = new CommandBinding(ApplicationCommands.Copy, ObjectEditor_CopyCommand_Executed, ObjectEditor_CopyCommand_CanExecute);
                CommandBindings.Add(_objEditorCopyCmdBnd);
            }
            if (_objEditorPasteCmdBnd == null) {
                _objEditorPasteCmdBnd = new CommandBinding(ApplicationCommands.Paste, ObjectEditor_PasteCommand_Executed, ObjectEditor_PasteCommand_CanExecute);
                CommandBindings.Add(_objEditorPasteCmdBnd);
            }
            if (_objEditorSelAllCmdBnd == null) {
                _objEditorSelAllCmdBnd = new CommandBinding(ApplicationCommands.SelectAll, ObjectEditor_SelAllCommand_Executed, ObjectEditor_SelAllCommand_CanExecute);
                CommandBindings.Add(_objEditorSelAllCmdBnd);
            }
            if (_objEditorDeleteCmdBnd == null) {
                _objEditorDeleteCmdBnd = new CommandBinding(ApplicationCommands.Delete, ObjectEditor_DeleteCommand_Executed, ObjectEditor_DeleteCommand_CanExecute);
                CommandBindings.Add(_objEditorDeleteCmdBnd);
            }
            if (_objEditorPropertiesCmdBnd == null) {
                _objEditorPropertiesCmdBnd = new CommandBinding(ObjectPropertiesCommand, ObjectEditor_ObjectPropertiesCommand_Executed, ObjectEditor_ObjectPropertiesCommand_CanExecute);
                CommandBindings.Add(_objEditorPropertiesCmdBnd);
            }
            if (_objEditorInplaceEditCmdBnd == null) {
                _objEditorInplaceEditCmdBnd = new CommandBinding(InplaceEditCommand, ObjectEditor_InplaceEditCommand_Executed, ObjectEditor_InplaceEditCommand_CanExecute);
                CommandBindings.Add(_objEditorInplaceEditCmdBnd);
            }
            if (_objEditorUndoCmdBnd == null) {
                _objEditorUndoCmdBnd = new CommandBinding(ApplicationCommands.Undo, ObjectEditor_UndoCommand_Executed, ObjectEditor_UndoCommand_CanExecute);
                CommandBindings.Add(_objEditorUndoCmdBnd);
            }
            if (_objEditorRedoCmdBnd == null) {
                _objEditorRedoCmdBnd = new CommandBinding(ApplicationCommands.Redo, ObjectEditor_RedoCommand_Executed, ObjectEditor_RedoCommand_CanExecute);
                CommandBindings.Add(_objEditorRedoCmdBnd);
            }
            if (_objEditorAlignObjsCmdBnd == null) {
                _objEditorAlignObjsCmdBnd = new CommandBinding(AlignObjectsCommand, ObjectEditor_AlignObjectsCommand_Executed, ObjectEditor_AlignObjectsCommand_CanExecute);
                CommandBindings.Add(_objEditorAlignObjsCmdBnd);
            }
            if (_objEditorResizeObjsCmdBnd == null) {
                _objEditorResizeObjsCmdBnd = new CommandBinding(ResizeObjectsCommand, ObjectEditor_ResizeObjectsCommand_Executed, ObjectEditor_ResizeObjectsCommand_CanExecute);
                CommandBindings.Add(_objEditorResizeObjsCmdBnd);
            }
            if (_objEditorRotateCmdBnd == null) {
                _objEditorRotateCmdBnd = new CommandBinding(RotateObjectCommand, ObjectEditor_RotateObjectCommand_Executed, ObjectEditor_RotateObjectCommand_CanExecute);
                CommandBindings.Add(_objEditorRotateCmdBnd);

                // These subscriptions sit inside the rotate-binding guard, so each rotation button
                // gets its handler only once.
                Rotate0.Click += Rotate0_Click;
                Rotate90.Click += Rotate90_Click;
                Rotate180.Click += Rotate180_Click;
                Rotate270.Click += Rotate270_Click;
            }


            // Each item is created, given its localized header and wired to its click handler; the
            // headers set here are later refreshed by ObjectEditor_UpdateContextMenusStrings.
            _cmCut = new MenuItem();
            _cmCut.Header = Strings.CmdCut;
            _cmCut.Click += _cmCut_Click;
            _cmCopy = new MenuItem();
            _cmCopy.Header = Strings.CmdCopy;
            _cmCopy.Click += _cmCopy_Click;
            _cmPaste = new MenuItem();
            _cmPaste.Header = Strings.CmdPaste;
            _cmPaste.Click += _cmPaste_Click;
            _cmDelete = new MenuItem();
            _cmDelete.Header = Strings.CmdDelete;
            _cmDelete.Click += _cmDelete_Click;
            _cmBringToFront = new MenuItem();
            _cmBringToFront.Header = Strings.CmdBringToFront;
            _cmBringToFront.Click += _cmBringToFront_Click;
            _cmSendToBack = new MenuItem();
            _cmSendToBack.Header = Strings.CmdSendToBack;
            _cmSendToBack.Click += _cmSendToBack_Click;
            _cmSelAll = new MenuItem();
            _cmSelAll.Header = Strings.CmdSelectAll;
            _cmSelAll.Click += _cmSelAll_Click;
            _cmDeselAll = new MenuItem();
            _cmDeselAll.Header = Strings.CmdDeselectAll;
            _cmDeselAll.Click += _cmDeselAll_Click;
            // Two separate Properties items are needed because a WPF element can have only one
            // logical parent, so one instance cannot sit in both context menus.
            _cmObjProperties1 = new MenuItem();
            _cmObjProperties2 = new MenuItem();
            _cmObjProperties1.Header = _cmObjProperties2.Header = Strings.CmdProperties;
            _cmObjProperties1.Click += _cmObjProperties_Click;
            _cmObjProperties2.Click += _cmObjProperties_Click;
            _cmInplaceEditMode = new MenuItem();
            _cmInplaceEditMode.Header = Strings.CmdEdit;
            _cmInplaceEditMode.Click += _cmInplaceEditMode_Click;
            _cmObjectEditMode = new MenuItem();
            _cmObjectEditMode.Header = Strings.CmdMoveResize;
            _cmObjectEditMode.Click += _cmObjectEditMode_Click;
            _cmAlignObjs = new MenuItem(); _cmAlignObjs.Header = AlignObjectsCommand.Text;
            _cmAlignObjs.Click += _cmAlignObjs_Click;
            _cmResizeObjs = new MenuItem(); _cmResizeObjs.Header = ResizeObjectsCommand.Text;
            _cmResizeObjs.Click += _cmResizeObjs_Click;
            _cmSaveToAddrBook = new MenuItem(); _cmSaveToAddrBook.Header = SaveIntoAddressBookCommand.Text;
            _cmSaveToAddrBook.Click += _cmSaveToAddrBook_Click;

            _cmInsertDefaultReturnAddress = new MenuItem(); _cmInsertDefaultReturnAddress.Header = InsertDefaultReturnAddressCommand.Text;
            _cmInsertDefaultReturnAddress.Click += _cmInsertDefaultReturnAddress_Click;

            // The object-mode menu opens at the mouse pointer. Separators divide it into groups:
            // clipboard, delete, z-order, align and resize, selection, address actions, then
            // properties.
            _objectEditModeCM = new ContextMenu();
            _objectEditModeCM.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
            _objectEditModeCM.Items.Add(_cmCut);
            _objectEditModeCM.Items.Add(_cmCopy);
            _objectEditModeCM.Items.Add(_cmPaste);
            _objectEditModeCM.Items.Add(new Separator());
            _objectEditModeCM.Items.Add(_cmDelete);
            _objectEditModeCM.Items.Add(new Separator());
            _objectEditModeCM.Items.Add(_cmBringToFront);
            _objectEditModeCM.Items.Add(_cmSendToBack);
            _objectEditModeCM.Items.Add(new Separator());
            _objectEditModeCM.Items.Add(_cmAlignObjs);
            _objectEditModeCM.Items.Add(_cmResizeObjs);
            _objectEditModeCM.Items.Add(new Separator());
            _objectEditModeCM.Items.Add(_cmSelAll);
            _objectEditModeCM.Items.Add(_cmDeselAll);
            _objectEditModeCM.Items.Add(new Separator());
            _objectEditModeCM.Items.Add(_cmSaveToAddrBook);
            _objectEditModeCM.Items.Add(_cmInsertDefaultReturnAddress);
            _objectEditModeCM.Items.Add(new Separator());
            _objectEditModeCM.Items.Add(_cmObjProperties1);
            // The in-place-mode menu offers switching between text editing and move/resize,
            // followed by Properties.
            _inplaceEditModeCM = new ContextMenu();
            _inplaceEditModeCM.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
            _inplaceEditModeCM.Items.Add(_cmInplaceEditMode);
            _inplaceEditModeCM.Items.Add(_cmObjectEditMode);
            _inplaceEditModeCM.Items.Add(new Separator());
            _inplaceEditModeCM.Items.Add(_cmObjProperties2);

            // These three subscriptions sit outside any guard and are added on each call.
            MoreOptionsBtn.Click += ObjectEditor_MoreOptionsBtn_Click;
            CurrentLabel.UpdateTemplate += ObjectEditor_UpdateTemplate;
            CurrentLabel.KeyDown += CurrentLabel_KeyDown;
        }

        /// <summary>
        /// Insert starts in-place editing. Delete and the arrow keys act only while
        /// InsertElementsTab is selected, and the arrow handler receives whether Ctrl is held. Tab
        /// is marked handled only when another object actually became selected.
        /// </summary>
        private void CurrentLabel_KeyDown(object sender, KeyEventArgs e) {
            switch (e.Key) {
                case Key.Insert:
                    ObjectEditor_InplaceEditSelected();
                    break;
                case Key.Delete:
                    if (InsertElementsTab.IsSelected) {
                        ObjectEditor_DeleteSelected();
                    }
                    break;
                case Key.Tab:
                    e.Handled = ObjectEditor_SelectNextObject();
                    break;
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    if (InsertElementsTab.IsSelected) {
                        ObjectEditor_MoveSelectedByKeyboard(e.Key, (Keyboard.Modifiers & ModifierKeys.Control) != 0);
                    }
                    break;
            }
        }

        /// <summary>
        /// Walks _selectedObjs in order and edits the first object whose LabelObject implements
        /// IStyledTextInplaceEditable; if none does, nothing happens.
        /// </summary>
        private void ObjectEditor_InplaceEditSelected() {
            LayoutInfo layoutInfo = null;
            foreach (ObjInfo o in _selectedObjs) {
                if (o.LabelObject is IStyledTextInplaceEditable) {
                    layoutInfo = CurrentLabel.GetLayoutInfo(o.LabelObject);
                    break;
                }
            }
            if (layoutInfo != null) {
                InplaceEditor_Edit(layoutInfo);
            }
        }

        /// <summary>
        /// Picks the object that follows the last selected one in _allLabelObjs. Trace with all =
        /// [A,B,C] and last selected B: at A nothing changes, at B next is cleared, at C next
        /// becomes C, so C is selected. With nothing selected, next starts null and A is chosen. If
        /// the last selected object is not in the list, next keeps that object and it is selected
        /// again.
        /// </summary>
        private bool ObjectEditor_SelectNextObject() {
            ObjInfo next = null;

            if (_selectedObjs.Count > 0) {
                next = _selectedObjs[_selectedObjs.Count - 1];
            }
            foreach (ObjInfo o in _allLabelObjs) {
                if (next == null) {
                    next = o; break;
                } else if (next == o) {
                    next = null;
                }
            }
            // Deselects and refreshes before selecting, even when nothing follows. Tab on the last
            // object therefore leaves nothing selected and returns false.
            ObjectEditor_DeselectAll();
            ObjectEditor_RefreshPreview(true);

            if (next != null) {
                ObjectEditor_Select(next.LabelObject, next.Bounds, true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the rotation on every selected object. The four toggles are updated only when
        /// something is selected, so exactly one stays checked, and the preview is refreshed in
        /// either case.
        /// </summary>
        private void Rotate270_Click(object sender, RoutedEventArgs e) {
            foreach (ObjInfo o in _selectedObjs) {
                o.LabelObject.Rotation = WidgetRotation.Rotation270;
            }
            if (_selectedObjs.Count > 0) {
                Rotate0.IsChecked = Rotate90.IsChecked = Rotate180.IsChecked = false;
                Rotate270.IsChecked = true;
            }
            CurrentLabel.UpdatePreview();

        }

        /// <summary>
        /// Same as the 270 handler, with 180 degrees.
        /// </summary>
        private void Rotate180_Click(object sender, RoutedEventArgs e) {
            foreach (ObjInfo o in _selectedObjs) {
                o.LabelObject.Rotation = WidgetRotation.Rotation180;
            }
            if (_selectedObjs.Count > 0) {
                Rotate0.IsChecked = Rotate90.IsChecked = Rotate270.IsChecked = false;
                Rotate180.IsChecked = true;
            }
            CurrentLabel.UpdatePreview();
        }

        /// <summary>
        /// Same as the 270 handler, with 90 degrees.
        /// </summary>
        private void Rotate90_Click(object sender, RoutedEventArgs e) {
            foreach (ObjInfo o in _selectedObjs) {
                o.LabelObject.Rotation = WidgetRotation.Rotation90;
            }
            if (_selectedObjs.Count > 0) {
                Rotate0.IsChecked = Rotate180.IsChecked = Rotate270.IsChecked = false;
                Rotate90.IsChecked = true;
            }
            CurrentLabel.UpdatePreview();
        }

        /// <summary>
        /// Same as the 270 handler, with no rotation.
        /// </summary>
        private void Rotate0_Click(object sender, RoutedEventArgs e) {
            foreach (ObjInfo o in _selectedObjs) {
                o.LabelObject.Rotation = WidgetRotation.Rotation0;
            }
            if (_selectedObjs.Count > 0) {
                Rotate90.IsChecked = Rotate180.IsChecked = Rotate270.IsChecked = false;
                Rotate0.IsChecked = true;
            }
            CurrentLabel.UpdatePreview();
        }

        /// <summary>
        /// The menu item runs the command held by InsertDefaultReturnAddressCommandBinding with a
        /// null parameter, so it takes the same path as other invocations of that command.
        /// </summary>
        private void _cmInsertDefaultReturnAddress_Click(object sender, RoutedEventArgs e) {
            InsertDefaultReturnAddressCommandBinding.Command.Execute(null);
        }

        /// <summary>
        /// Forwards to the command held by SaveToAddressBookCommandBinding with a null parameter,
        /// in the same way.
        /// </summary>
        private void _cmSaveToAddrBook_Click(object sender, RoutedEventArgs e) {
            SaveToAddressBookCommandBinding.Command.Execute(null);
        }
    }
}
