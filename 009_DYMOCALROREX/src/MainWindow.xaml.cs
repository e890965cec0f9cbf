/*
 * Keeps the main window's commands, menus and side panels in step with user actions and the
 * current settings. After the preferences form closes, PreferencesMenuItem_Click compares a
 * snapshot of the settings with their new values and reacts only to what changed. A culture or
 * location change goes through UpdateCommandsAndMenuText, which re-reads localized strings,
 * refreshes bindings and rebuilds key gestures before the menu shortcut text is coerced again.
 * Paste-and-print, border style and in-place symbol edits record their changes on
 * _objEditorUndoStack. The modeless symbol form lives in _symbolForm from the menu click until its
 * close event clears it. Window sizes, last-used symbols and panel layout are kept in
 * Settings.Default.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.IO;
using System.Collections;
using System.Windows.Documents;
using System.Diagnostics;
using System.Reflection;
using Microsoft.Win32;
using DYMO.CALROREX.Runtime;
using DYMO.CALROREX.Registration;
using DYMO.Common;
using System.Web.Services.Protocols;
using System.Web.Services;
using DYMO.CALROREX.Properties;
using System.ComponentModel;
using Thickness = System.Windows.Thickness;

namespace DYMO.CALROREX
{
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        #region UpdateCommandsAndMenuText
        /// <summary>
        /// Re-reads each command's Text from Strings, which reflect the culture selected just
        /// before this runs in PreferencesMenuItem_Click, and forces bindings that do not react to
        /// a culture change to re-evaluate. It ends by rebuilding gestures and then menu shortcuts,
        /// in that order, so the shortcut text is coerced from the freshly created gestures.
        /// </summary>
        private void UpdateCommandsAndMenuText()
        {
            // Startcenter commands
            SaveAsTemplateCommand.Text = Strings.Command_SaveAsLayout_Text;
            // Menu headers are copied from the command text rather than bound, so every header
            // must be reassigned after its command's Text changes; keep each pair together when
            // adding commands.
            SaveAsTemplateMenuItem.Header = SaveAsTemplateCommand.Text;

            HelpIndexCommand.Text = Strings.Command_Help_Text;
            DymoOnlineCommand.Text = Strings.Command_DymoOnline_Text;
            HelpDymoOnlineMenuItem.Header = DymoOnlineCommand.Text;

            ObjectPropertiesCommand.Text = Strings.Command_ObjectProperties_Text;
            ObjectPropertiesMenuItem.Header = ObjectPropertiesCommand.Text;
            InplaceEditCommand.Text = Strings.Command_InplaceEdit_Text;

            AlignObjectsCommand.Text = Strings.Command_AlignObjects_Text;
            AlignObjectsMenuItem.Header = AlignObjectsCommand.Text;

            ResizeObjectsCommand.Text = Strings.Command_ResizeObjects_Text;
            ResizeObjectMenuItem.Header = ResizeObjectsCommand.Text;

            RotateObjectCommand.Text = Strings.Command_RotateObject_Text;
            RotateObjectMenuItem.Header = RotateObjectCommand.Text;
            
            NewLabelCommand.Text = Strings.Command_NewLabel_Text;

            SmartPasteFromClipboardCommand.Text = Strings.Command_SmartPasteFromClipboard_Text;
            SmartPasteFromClipboardMenuItem.Header = SmartPasteFromClipboardCommand.Text;
            
            SmartPasteFromFileCommand.Text = Strings.Command_SmartPasteFromFile_Text;
            SmartPasteFromFileMenuItem.Header = SmartPasteFromFileCommand.Text;
            
            SaveIntoAddressBookCommand.Text = Strings.Command_SaveToAddressBook_Text;

            InsertDefaultReturnAddressCommand.Text = Strings.Command_InsertDefaultReturnAddress_Text;
            InsertDefaultResturnAddressMenuItem.Header = InsertDefaultReturnAddressCommand.Text;
            
            PasteAndPrintCommand.Text = Strings.Command_PasteAndPrint_Text;

            // Context menus in Editor (CurrentEditObject)
            ObjectEditor_UpdateContextMenusStrings();

            // All Labels bit-view
            // explicitly update the print total/count because it won't happen automatically
            BindingExpression expr = BindingOperations.GetBindingExpression(PrintTotalTextBlock, TextBlock.TextProperty);
            // GetBindingExpression returns null when the property carries no binding, so each
            // UpdateTarget call is guarded.
            if (expr != null)
            {
                // UpdateTarget re-runs the binding source-to-target, which re-formats the total
                // with the new culture's strings.
                expr.UpdateTarget();
            }

            // the text fit combo box and menu items
            TextFitModeInfo tfi = (TextFitModeInfo)TextFitComboBox.SelectedItem;
            TextFitModeEnum.Update();
            TextFitComboBox.ItemsSource = TextFitModeEnum.Default;
            if (tfi != null)
            {
                // Re-selects by indexing the refreshed Default with the old item's TextFitMode, so
                // the same mode stays selected but now shows the newly localized entry.
                TextFitComboBox.SelectedItem = TextFitModeEnum.Default[tfi.TextFitMode];
            }
            FormatTextFitModeMenuItem.ItemsSource = TextFitModeEnum.Default;

            // address book list count
            expr = BindingOperations.GetBindingExpression(AddressListCount, TextBlock.TextProperty);
            if (expr != null)
            {
                expr.UpdateTarget();
            }
            expr = BindingOperations.GetBindingExpression(AddressSelectedCount, TextBlock.TextProperty);
            if (expr != null)
            {
                expr.UpdateTarget();
            }
            
            // address books list
            ReloadAddressBooksList();

            // print button tooltip
            expr = BindingOperations.GetBindingExpression(PrintButton, ToolTipProperty);
            if (expr != null)
            {
                expr.UpdateTarget();
            }

            // tooltips
            expr = BindingOperations.GetBindingExpression(_btnTSWizard, ToolTipProperty);
            if (expr != null)
            {
                expr.UpdateTarget();
            }

            if (CurrentLabel != null)
            {
                CurrentLabel.UpdateTemplateDimensions();
            }

            // UserGuides is rebuilt from a fresh Runtime.Printers instance rather than updated in
            // place.
            UserGuides = new UserGuidesCollection(new Runtime.Printers());
            UpdateCommandGestures();
            UpdateMenuShortcuts(MainMenu.Items);
        }

        /// <summary>
        /// For every command binding whose command is a RoutedUICommand, each KeyGesture is removed
        /// and re-added through KeyGestureUtils.AddKeyGesture as a new KeyGesture with the same key
        /// and modifiers. Mouse and other non-key gestures are left as they are.
        /// </summary>
        private void UpdateCommandGestures()
        {
            foreach (CommandBinding binding in this.CommandBindings)
            {
                RoutedUICommand routedCmd = binding.Command as RoutedUICommand;
                if (routedCmd != null)
                {
                    // Iterates over a copy because removing from routedCmd.InputGestures while
                    // enumerating that same collection would throw an InvalidOperationException.
                    InputGestureCollection inputGestures = new InputGestureCollection(routedCmd.InputGestures);
                    foreach (InputGesture gesture in inputGestures)
                    {
                        KeyGesture keyGesture = gesture as KeyGesture;
                        if (keyGesture != null)
                        {
                            routedCmd.InputGestures.Remove(keyGesture);
                            KeyGestureUtils.AddKeyGesture(routedCmd, new KeyGesture(keyGesture.Key, keyGesture.Modifiers));
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Walks the menu tree depth-first and re-coerces InputGestureText, so each item shows
        /// shortcut text derived from the rebuilt gestures. A null or empty collection stops the
        /// recursion. Items that are not MenuItems, such as separators, are skipped along with
        /// anything below them.
        /// </summary>
        private void UpdateMenuShortcuts(ItemCollection items)
        {
            if (items == null || items.Count <= 0)
            {
                return;
            }
            foreach (object obj in items)
            {
                MenuItem mi = obj as MenuItem;
                if (mi != null)
                {
                    mi.CoerceValue(MenuItem.InputGestureTextProperty);
                    UpdateMenuShortcuts(mi.Items);
                }
            }
        }

        #endregion

        #region menus
        /// <summary>
        /// Snapshots every setting the preferences form can change, shows the form, then compares
        /// old with new values. Each block runs only for a setting that actually changed, which
        /// matters for the ruler toggle because it shifts margins by relative amounts.
        /// </summary>
        private void PreferencesMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Settings s = Settings.Default;
            string previousCulture = s.CurrentCulture;
            string previousLocation = s.CurrentLocation;
            MeasureUnits unitOld = s.MeasurementUnits;
            bool rulersOld = s.ShowRulers;
            int printCopies = s.DefaultPrintCopies;
            FlowDirection flowDirection = s.FlowDirection; //Mirror the UI if bidirectional culture is set

            PreferencesForm.ShowModal(this, Printers);

            // A location change alone also re-runs SelectLanguage and the full text refresh, not
            // only a culture change.
            if (previousCulture != s.CurrentCulture || previousLocation != s.CurrentLocation)
            {
                // update culture
                s.SelectLanguage();
                UpdateCaption();
                UpdateCommandsAndMenuText();
                // The designer label objects are reloaded only when a list was already shown,
                // after clearing the old source.
                if (LabelObjectsItemsControl.ItemsSource != null)
                {
                    LabelObjectsItemsControl.ItemsSource = null;
                    LoadDesignerLabelObjects();
                }

                if (_labelTemplateManager != null)
                {
                    _labelTemplateManager.CultureUpdated();
                }
                if (_labelTypes != null)
                {
                    _labelTypes.CultureUpdated();
                }
                UpdateLabelCategoriesOnCultureChanged();

                if (CurrentLabel != null)
                {
                    // this will update the label's name (it is displayed in the left business panel)
                    CurrentLabel.UpdateTemplateName();
                }

                USVisiblity = L10n.USVisiblity;

                // if the culture has changed than, for non-en-US cultures, re-group the cliparts
                if (previousCulture != s.CurrentCulture)
                {
                    UpdateClipartGroupping();
                }
            }

            if (unitOld != s.MeasurementUnits)
            {
                // show new settings
                this.horizontalRuler.MeasureUnits = s.MeasurementUnits;
                this.verticalRuler.MeasureUnits = s.MeasurementUnits;

                // Refresh data
                if (CurrentLabel != null)
                {
                    CurrentLabel.UpdateTemplateDimensions();
                }
                // Setting ItemsSource to null and back makes the ListBox regenerate its item
                // containers, so entries formatted in the old unit are redrawn. The selection is
                // restored because the reset clears it.
                IEnumerable source = LabelTypesListBox.ItemsSource;
                object oldItem = LabelTypesListBox.SelectedItem;
                LabelTypesListBox.ItemsSource = null;
                LabelTypesListBox.ItemsSource = source;
                LabelTypesListBox.SelectedItem = oldItem;
                UpdateLabelLengthTB(0.0);
                UpdateTapeWidthCombo();
            }
            
            if (rulersOld != s.ShowRulers)
            {
                // Called only on a real change: ShowRulers and HideRulers add or subtract the
                // ruler size, so a repeated call would shift the margins twice.
                if (s.ShowRulers)
                    ShowRulers();
                else
                    HideRulers();
            }

            if (printCopies != s.DefaultPrintCopies)
            {
                PrintManager.PrintCopies = s.DefaultPrintCopies;
            }

            // FlowDirection is always reapplied, but the editor preview is redrawn only when the
            // direction changed.
            FlowDirection = s.FlowDirection;

            if (flowDirection != s.FlowDirection)
            {
                ObjectEditor_RefreshPreview(true);
            }
        }

        /// <summary>
        /// Makes both rulers visible and widens the left margin of StatusBar and PrintGrid by
        /// verticalRuler.Height. For example, a left margin of 10 with a ruler height of 20 becomes
        /// 30, and HideRulers subtracts the same 20 to return to 10. The two methods must stay
        /// exact opposites.
        /// </summary>
        private void ShowRulers()
        {
            this.horizontalRuler.Visibility = Visibility.Visible;
            this.verticalRuler.Visibility = Visibility.Visible;

            Thickness m = StatusBar.Margin;
            StatusBar.Margin = new Thickness(m.Left + verticalRuler.Height, m.Top, m.Right, m.Bottom);
            m = PrintGrid.Margin;
            PrintGrid.Margin = new Thickness(m.Left + verticalRuler.Height, m.Top, m.Right, m.Bottom);
        }

        private void HideRulers()
        {
            this.horizontalRuler.Visibility = Visibility.Collapsed;
            this.verticalRuler.Visibility = Visibility.Collapsed;

            Thickness m = StatusBar.Margin;
            StatusBar.Margin = new Thickness(m.Left - verticalRuler.Height, m.Top, m.Right, m.Bottom);
            m = PrintGrid.Margin;
            PrintGrid.Margin = new Thickness(m.Left - verticalRuler.Height, m.Top, m.Right, m.Bottom);
        }

        /// <summary>
        /// Checks the same four formats that GetClipboardText reads, so a true result normally
        /// means that call returns non-null text. The clipboard can still change between the two
        /// calls.
        /// </summary>
        private static bool DoesClipboardContainText()
        {
            return (Clipboard.ContainsText(TextDataFormat.Rtf) ||
                Clipboard.ContainsText(TextDataFormat.UnicodeText) ||
                Clipboard.ContainsText(TextDataFormat.Text) ||
                Clipboard.ContainsText(TextDataFormat.Xaml));
        }

        /// <summary>
        /// Tries the formats from richest to plainest: Xaml, then Rtf, which are both converted to
        /// styled text, then Unicode and plain text. Returns null when none is present, and callers
        /// must handle that.
        /// </summary>
        private static Runtime.IText GetClipboardText()
        {
            if (Clipboard.ContainsText(TextDataFormat.Xaml))
            {
                return new TextData(DymoRichTextBox.DataFormatTextToStyledText(Clipboard.GetText(TextDataFormat.Xaml), DataFormats.Xaml));
            }
            else if (Clipboard.ContainsText(TextDataFormat.Rtf))
            {
                return new TextData(DymoRichTextBox.DataFormatTextToStyledText(Clipboard.GetText(TextDataFormat.Rtf), DataFormats.Rtf));
            }
            else if (Clipboard.ContainsText(TextDataFormat.UnicodeText))
            {
                return new TextData(Clipboard.GetText(TextDataFormat.UnicodeText));
            }
            else if (Clipboard.ContainsText(TextDataFormat.Text))
            {
                return new TextData(Clipboard.GetText(TextDataFormat.Text));
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// While the in-place editor is visible, the decision is left to the standard Paste command
        /// for that editor. Otherwise the label needs at least one paste target and text on the
        /// clipboard. Any exception, such as one from clipboard access, is traced and turns into
        /// false rather than escaping the CanExecute query.
        /// </summary>
        private void PasteAndPrintCommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            bool canExecute = false;
            try
            {
                if (_inplaceEditor != null && _inplaceEditor.Visibility == Visibility.Visible)
                {
                    canExecute = ApplicationCommands.Paste.CanExecute(this, _inplaceEditor);
                }
                else if (CurrentLabel != null && CurrentLabel.LabelTemplate != null)
                {
                    canExecute = (LabelTemplateUtils.GetPasteTargets(CurrentLabel.LabelTemplate).Count() > 0) && DoesClipboardContainText();
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Unable to get PasteAndPrint's CanExecute status: {0}", ExceptionUtils.GetExceptionTraceInfo(ex));
                canExecute = false;
            }

            e.CanExecute = canExecute;
        }

        /// <summary>
        /// Re-checks every condition from CanExecute, because the clipboard or the label can change
        /// before execution. Text goes into the first paste target only.
        /// </summary>
        private void PasteAndPrintCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (_inplaceEditor != null && _inplaceEditor.Visibility == Visibility.Visible)
            {
                ApplicationCommands.Paste.Execute(this, _inplaceEditor);
                return;
            }

            if (CurrentLabel == null || CurrentLabel.LabelTemplate == null || !DoesClipboardContainText())
            {
                return;
            }

            LabelObject focusedObj = LabelTemplateUtils.GetPasteTargets(CurrentLabel.LabelTemplate).FirstOrDefault();
            if (focusedObj == null)
            {
                return;
            }

            IText text = GetClipboardText();
            if (text == null)
            {
                return;
            }

            // The data assignment runs inside a label edit action on _objEditorUndoStack, so the
            // paste can be undone as one step.
            LabelEditAction.ExecuteLabelEditAction(CurrentLabel, _objEditorUndoStack, delegate
            {
                focusedObj.Data = text;
            });

            ObjectEditor_RefreshPreview(true);

            // Pasting into a variable object means its content no longer comes from the address
            // book, so the print source flag is cleared.
            if (focusedObj.IsVariable)
            {
                this.PrintManager.IsPrintFromAddressBook = false;
            }

            if (Settings.Default.PasteButtonAutomaticallyPrint)
            {
                // The print handler is called directly with null event args when automatic
                // printing after paste is enabled.
                PrintCommand_Executed(this, null);
            }
        }

        #endregion

        #region business panel
        private void LabelsTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from nested selectors such as list boxes inside the
            // tabs, so only events raised by the tab control itself are handled.
            if (!ReferenceEquals(sender, LabelsTabControl))
            {
                return;
            }

            var newSelectedTab = LabelsTabControl.SelectedItem as TabItem;
            // Only stored once the window is initialized and loaded, so the initial tab selection
            // during startup does not overwrite the saved tab.
            if (newSelectedTab != null && IsInitialized && IsLoaded)
            {
                Settings.Default.LabelsTabActiveTab = newSelectedTab.Tag.ToString();
            }
        }

        private void InsertLabelObjectsSplitter_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            if (!ReferenceEquals(sender, InsertLabelObjectsSplitter))
            {
                return;
            }

            // Persists the height of row 1 of the insert tab grid, the row resized by this
            // splitter.
            Settings.Default.DesignerLabelObjectsHeight = InsertTabGrid.RowDefinitions[1].ActualHeight;
        }

        /// <summary>
        /// Only continuous labels carry a root cell border. For other templates nothing happens,
        /// not even a preview refresh. For a continuous label without a root cell, the preview and
        /// menu checkmarks are still refreshed.
        /// </summary>
        private void ChangeLabelBorderStyle(Runtime.DashStyle borderStyle, double weight)
        {
            ContinuousLabel label = CurrentLabel.LabelTemplate as ContinuousLabel;
            if (label != null)
            {
                CellLayoutManager.Cell rootCell = label.RootCell;
                if (rootCell != null)
                {                    
                    rootCell.BorderStyle = borderStyle;
                    rootCell.BorderWidth = weight;
                }
                
                CurrentLabel.UpdatePreview();
                UpdateUiBorderStyles();
            }
        }

        /// <summary>
        /// Changes only the width and keeps the dash style. The preview is redrawn only when a root
        /// cell exists.
        /// </summary>
        private void ChangeLabelBorderWidth(double borderWidth)
        {
            ContinuousLabel label = CurrentLabel.LabelTemplate as ContinuousLabel;
            if (label != null)
            {
                var rootCell = label.RootCell;
                if (rootCell != null)
                {
                    rootCell.BorderWidth = borderWidth;
                    CurrentLabel.UpdatePreview();
                }
            }
        }

        #endregion

        #region Layout Menu code
        public BorderStyleCollection BorderStyles
        {
            get { return (BorderStyleCollection)GetValue(BorderStylesProperty); }
            set { SetValue(BorderStylesProperty, value); }
        }

        /// <summary>
        /// A width of zero or less always maps to None, whatever the dash style, and so does any
        /// dash style missing from the switch. For example, Dash at width 1.5 gives ShortDash,
        /// while Solid at width 0 gives None.
        /// </summary>
        private BorderUIStyle ConvertRuntimeDashStyle(Runtime.DashStyle dashstyle, double width)
        {
            if (width > 0)
                switch (dashstyle)
                {
                    case Runtime.DashStyle.Solid:
                        return BorderUIStyle.Solid;
                    case Runtime.DashStyle.Dash:
                        return BorderUIStyle.ShortDash;
                    case Runtime.DashStyle.Dot:
                        return BorderUIStyle.Dot;
                    case Runtime.DashStyle.DashDot:
                        return BorderUIStyle.DashDot;
                    case Runtime.DashStyle.DashDotDot:
                        return BorderUIStyle.DashDotDot;
                    case Runtime.DashStyle.LongDash:
                        return BorderUIStyle.LongDash;
                }

            return BorderUIStyle.None;
        }

        /// <summary>
        /// ContainerFromItem returns null for items whose containers have not been generated yet,
        /// such as a submenu never opened, and those items are skipped.
        /// </summary>
        private void ClearAllMenuCheckMarks(MenuItem topmenu) 
        {
            if (topmenu != null) 
            {
                foreach (object item in topmenu.Items)
                {
                    MenuItem mi = topmenu.ItemContainerGenerator.ContainerFromItem(item) as MenuItem;
                    if (mi != null)
                    {
                        mi.IsChecked = false;
                    }
                }
            }
        }
 
        /// <summary>
        /// The sender is the parent menu, and the clicked BorderStyleItem is recovered from the
        /// container that raised the click. Undo state is saved before the change and redo state
        /// after it, and only then is the action pushed onto the undo stack.
        /// </summary>
        private void BorderStyle_Click(object sender, RoutedEventArgs e) 
        {
            MenuItem owner = sender as MenuItem;
            BorderStyleItem item = owner.ItemContainerGenerator.ItemFromContainer(e.OriginalSource as UIElement) as BorderStyleItem;
            if (item == null)
            {
                return;
            }

            LabelEditAction action = new LabelEditAction(CurrentLabel, "");
            action.SaveUndo(CurrentLabel.LabelTemplate);

            // None is stored as a Solid style with width 0, which ConvertRuntimeDashStyle maps
            // back to None.
            if (item.Style == BorderUIStyle.None)
            {
                // Remove border from label
                ChangeLabelBorderStyle(Runtime.DashStyle.Solid, 0);
            }
            else
            {
                // Set the runtime dashstyle for the label template.
                ChangeLabelBorderStyle(item.DashStyle, item.Weight);

            }

            action.SaveRedo(CurrentLabel.LabelTemplate);
            _objEditorUndoStack.AddAction(action);

            // update checkmarks in _borderstyles menu
            UpdateUiBorderStyles();
        }

        /// <summary>
        /// Only sets the checkmarks from the label's current orientation; nothing is changed here.
        /// </summary>
        private void LayoutLabelOrientationMenuItem_Click(object sender, RoutedEventArgs e) 
        {
            if (CurrentLabel == null || CurrentLabel.LabelTemplate == null)
            {
                return;
            }

            PaperOrientation o = CurrentLabel.LabelTemplate.PaperOrientation;
            PortraitOrientationMI.IsChecked = (o == PaperOrientation.Portrait);
            LandscapeOrientationMI.IsChecked = (o == PaperOrientation.Landscape);
        }
        #endregion

        #region Symbol Dialog/Form
        // Open the Insert Symbol Form
        private void InsertSymbolMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Creates a new modeless form on each click and hooks both notifications; the close
            // handler unhooks them again. A saved size is applied only if it is at least the
            // form's minimum, which ignores zero or too-small stored values.
            _symbolForm = new SymbolForm();
            _symbolForm.Owner = this;
            _symbolForm.OnInsertSymbol += new SymbolForm.InsertSymbolNotificationHandler(symbolForm_OnInsertSymbol);
            _symbolForm.OnInsertSymbolFormClose += new SymbolForm.InsertSymbolIndexNotificationHandler(symbolForm_OnInsertSymbolFormClose);

            // Set Form size
            if (Settings.Default.InsertSymbolFormWidth >= _symbolForm.MinWidth)
            {
                _symbolForm.Width = Settings.Default.InsertSymbolFormWidth;
            }
            if (Settings.Default.InsertSymbolFormHeight >= _symbolForm.MinHeight)
            {
                _symbolForm.Height = Settings.Default.InsertSymbolFormHeight;
            } 

            // Open Form
            FocusManager.SetFocusedElement(this, InplaceEditor);
            // Show is modeless, so the font and symbol index are set after the form is already on
            // screen.
            _symbolForm.Show();

            // Set font/index from Settings
            _symbolForm.FontFamilyName = Settings.Default.InsertSymbolLastUsedFont;
            _symbolForm.SymbolIndex = Settings.Default.InsertSymbolLastUsedSymbolIndex;            
        }

        /// <summary>
        /// Saves the last symbol, font and window size, unhooks both handlers so the closed form is
        /// not kept alive by them, and clears _symbolForm so that IsSymbolFormActive and
        /// UpdateInsertSymbolForm see no open form.
        /// </summary>
        private void symbolForm_OnInsertSymbolFormClose(object sender, int symbolIndex, string fontFamilyName)
        {
            Settings.Default.InsertSymbolLastUsedSymbolIndex = symbolIndex;
            Settings.Default.InsertSymbolLastUsedFont = fontFamilyName;

            SymbolForm form = sender as SymbolForm;
            if (form != null)
            {
                Settings.Default.InsertSymbolFormWidth = form.Width;
                Settings.Default.InsertSymbolFormHeight = form.Height;

                form.OnInsertSymbol -= symbolForm_OnInsertSymbol;
                form.OnInsertSymbolFormClose -= symbolForm_OnInsertSymbolFormClose;
            }

            _symbolForm = null;
        }

        // Insert the selected symbol into the text and keep the Symbol Form open
        private void symbolForm_OnInsertSymbol(object sender, string symbol, string fontFamilyName)
        {
            if (!String.IsNullOrEmpty(symbol) && !String.IsNullOrEmpty(fontFamilyName))
            {
                InsertSymbol(symbol, fontFamilyName, true);

                SymbolForm form = sender as SymbolForm;
                if (form != null)
                {
                    form.Activate();
                    form.SymbolMapPanel.Focus();
                }
            }
        }
        
        // Is the symbol window open
        private bool IsSymbolFormActive()
        {
            // is our window open
            if (_symbolForm != null)
            {
                return true;
            }
            return false;
        }
        
        // Change the Insert Button status in the sysbol form if we are able to insert now
        private void UpdateInsertSymbolForm(bool enabled)
        {
            if (_symbolForm == null)
                return;

            _symbolForm.IsInsertEnabled = enabled;
        }

        // Insert the symbol into the RichTextbox
        private void InsertSymbol(string symbol, string fontFamilyName, bool updateCaret)
        {
            if (_currentEditObj == null)
            {
                Trace.TraceError("Inserting Symbol fails because _currentEditObj == null");
                return;
            }
            StyledText origText = InplaceEditor.StyledText;
            
            InplaceEditor.BeginChange();
            TextPointer start, end;
            Run adjacentRun, newRun;
            try
            {
                start = InplaceEditor.CaretPosition;
                // The forward insertion position from the caret is where the new run is created;
                // the adjacent run is looked up from that point.
                end = start.GetInsertionPosition(LogicalDirection.Forward);
                adjacentRun = FindAdjacentRun(InplaceEditor.Document, end);

                //Delete selected text first
                if (!InplaceEditor.Selection.IsEmpty)
                    EditingCommands.Delete.Execute(null, InplaceEditor);
                                
                // This Run constructor inserts the run into the document at the given position.
                newRun = new Run(symbol, end);
                newRun.FontFamily = new FontFamily(fontFamilyName);
                if (adjacentRun != null)
                {
                    newRun.FontSize = adjacentRun.FontSize;
                }

                // The caret moves past the new run, so the next keystroke lands after the symbol.
                InplaceEditor.CaretPosition = newRun.ElementEnd;
            }
            finally
            {
                InplaceEditor.EndChange();
                InplaceEditor.Document = InplaceEditor.Document;
            }
            
            StyledText s = InplaceEditor.StyledText;
            Trace.TraceInformation("Inserting Symbol, Content before='{0}', after={1}", origText.String, s.String);
        }

        // Delete the selected text from the RichTextbox
        private void DeleteSelection(TextSelection selection)
        {
            TextRange range = selection;
            TextPointer position = range.Start;
            string text = selection.Text;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            int actualDeletedChars = 0;
            while (position != null && position.CompareTo(range.End) == -1)
            {
                TextPointerContext type = position.GetPointerContext(LogicalDirection.Forward);
                if (actualDeletedChars >= text.Length)
                {
                    return;
                }
                if (type == TextPointerContext.Text)
                {
                    string content = ((Run)position.Parent).Text;
                    if (!string.IsNullOrEmpty(content))
                    {
                        actualDeletedChars += position.DeleteTextInRun(Math.Min(content.Length, text.Length - actualDeletedChars));
                    }
                }

                position = position.GetNextContextPosition(LogicalDirection.Forward);
            }
        }

        // Find the run that we're the caret is at
        private Run FindAdjacentRun(FlowDocument document, TextPointer tp)
        {
            TextPointer documentPtr = document.ContentStart;
            Run run = null;
            while (documentPtr.CompareTo(document.ContentEnd) < 0)
            {
                if (documentPtr.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.ElementStart)
                {
                    DependencyObject dependencyObject = documentPtr.GetAdjacentElement(LogicalDirection.Forward);
                    if (dependencyObject != null && dependencyObject.GetType() == typeof(Run))
                    {
                        run = dependencyObject as Run;
                    }
                }

                if (documentPtr.CompareTo(tp) >= 0)
                {
                    break;
                }

                documentPtr = documentPtr.GetNextContextPosition(LogicalDirection.Forward);
            }
            return run;
        }

        // Find the caret position while inserting at the end of the run
        private int FindCaretPosition(FlowDocument document, Run r)
        {
            TextPointer documentPtr = document.ContentStart;
            int caretPosition = -1;
            while (documentPtr.CompareTo(document.ContentEnd) < 0)
            {
                if (documentPtr.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.ElementStart)
                {
                    DependencyObject dependencyObject = documentPtr.GetAdjacentElement(LogicalDirection.Forward);
                    if (dependencyObject != null && dependencyObject.GetType() == typeof(Run) && dependencyObject == r)
                    {
                        caretPosition = document.ContentStart.GetOffsetToPosition(documentPtr.GetNextInsertionPosition(LogicalDirection.Forward));
                        break;
                    }
                }

                documentPtr = documentPtr.GetNextContextPosition(LogicalDirection.Forward);
            }
            return caretPosition;
        }
        #endregion

        #region Printed Labels Context Menu
        // called when shown
        private void PrintedLabelsContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            // Show and Delete need a selected entry, and Delete All needs at least one entry in
            // the list.
            var hasSelectedItem = PrintedLabelsListBox.SelectedItem != null;
            PrintedLabelsShowInExplorerMenuItem.IsEnabled = hasSelectedItem;
            PrintedLabelsDeleteMenuItem.IsEnabled = hasSelectedItem;
            PrintedLabelsDeleteAllMenuItem.IsEnabled = PrintedLabelsListBox.Items != null && PrintedLabelsListBox.Items.Count > 0;
        }

        // called when Show in Explorer menu item is clicked
        private void PrintedLabelsShowInExplorerMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var printInfo = PrintedLabelsListBox.SelectedItem as PrintedLabelInfo;
            if (printInfo == null)
            {
                return;
            }

            // A failure to open the file location is traced and shown to the user instead of being
            // thrown.
            try
            {
                UiUtils.ShowInExplorer(printInfo.FileName);
            }
            catch (Exception ex)
            {
                Trace.TraceError(string.Format("Unable to open printed file '{0}' in Explorer: {1}", printInfo.FileName, ExceptionUtils.GetExceptionTraceInfo(ex)));
                MessageBox.Show(string.Format(Strings.MainWindow_UnableToOpenExplorer, ex.Message));
            }
        }

        // called when Delete menu item is clicked
        private void PrintedLabelsDeleteMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var printInfo = PrintedLabelsListBox.SelectedItem as PrintedLabelInfo;
            if (printInfo == null)
            {
                return;
            }

            if (_savedLabels == null)
            {
                return;
            }

            _printedLabels.Remove(printInfo);
        }

        private void PrintedLabelsDeleteAllMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Everything is kept unless the user confirms; Cancel, including closing with Escape,
            // returns early.
            if (MessageBox.Show(Strings.MainWindow_DeletePrintedLabels, "DYMO Label", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.Cancel)
            {
                return;
            }

            _printedLabels.RemoveAll();
        }

        #endregion

        #region Menus: Help, About

        //
        // register now menu item clicked
        //
        private void RegisterMenuItem_Click(object sender, RoutedEventArgs e)
        {
            ProductRegistration.RegisterNow(this);
        }

        #endregion

        #region User Guide Utils

        /// <summary>
        /// Builds "&lt;app folder&gt;\Documentation\&lt;name&gt;.&lt;suffix&gt;&lt;ext&gt;". For
        /// example, "Guide.pdf" with suffix "en", a US-specific version and the US market gives
        /// "...\Documentation\Guide.en-US.pdf". Only the exact suffix "en" is widened, so "en-GB"
        /// passes through unchanged. An empty base name gives an empty string.
        /// </summary>
        private static string GetUserGuideFileName(string baseFileName, bool hasUSSpecificVersion, string languageSuffix)
        {
            if (string.IsNullOrEmpty(baseFileName))
            {
                return string.Empty;
            }

            // extract the file info - name and extension
            string name = Path.GetFileNameWithoutExtension(baseFileName);
            string ext = Path.GetExtension(baseFileName);

            // get the app folder
            string appFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            // localize the document for US market if needed
            if (languageSuffix == "en")
            {
                if (hasUSSpecificVersion && L10n.MarketRegion == MarketRegion.US)
                {
                    languageSuffix = languageSuffix + "-US";
                }
            }

            // now contruct the path
            return string.Format(@"{0}\Documentation\{1}.{2}{3}", appFolder, name, languageSuffix, ext);
        }

        //
        // open user guide in culture-specific language
        //
        private static void OpenUserGuide(string baseFileName, bool hasUSSpecificVersion)
        {
            // When online, the manuals URL is joined with just the culture-specific file name.
            // When offline, the local English copy is used if it exists, otherwise the
            // culture-specific local path. Process.Start hands the result to the shell, so a URL
            // opens in the default browser.
            string fileName = GetUserGuideFileName(baseFileName, hasUSSpecificVersion, Settings.Default.CurrentCulture);
            if (InternetUtils.IsInternetConnected())
            {
                // build actual file name of current user culture
                fileName = (WebSiteIntegration.ManualsFolderUrl + Path.GetFileName(fileName));
            }
            else
            {
                // build and test the local (to app) English file name
                string localFileName = GetUserGuideFileName(baseFileName, hasUSSpecificVersion, "en");
                if (File.Exists(localFileName))
                {
                    // if it exists, open it
                    fileName = localFileName;
                }
            }

            Trace.TraceInformation("MainWindow.OpenUserGuide: opening '{0}'", fileName);
            System.Diagnostics.Process.Start(fileName);
        }

        #endregion
    }

}
