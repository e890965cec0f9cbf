/*
 * Handles the main window's Save, Save As, Save As Template and Open commands, tracks which file
 * or layout the workspace label came from, stores that for the next start, and runs the in-place
 * text editor. Saving and opening both end by replacing _labelFileState with a new state that
 * holds a file name or a layout name plus a clone of the label, which serves as the snapshot of
 * what was last opened or saved. SaveLastUsedLabel writes that state into the application
 * settings, and LoadLastUsedLabel reads it back into a new LabelFileState, returning null when
 * nothing usable is found. The in-place editor is created lazily on the design canvas.
 * InplaceEditor_Edit records an undo point and a clone of the edited object, and
 * InplaceEditor_CloseEdit either commits the edited text block with a redo point or restores the
 * clone, then clears the shared edit fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using Microsoft.Win32;
using DYMO.CALROREX.Properties;
using System.Windows.Interop;
using Microsoft.Win32.SafeHandles;
using System.Windows.Input;
using ModifierKeys = System.Windows.Input.ModifierKeys;
using System.IO;
using EventWaitHandle = System.Threading.EventWaitHandle;
using Label = DYMO.CALROREX.Runtime.Label;
using Thickness = System.Windows.Thickness;

namespace DYMO.CALROREX
{
    #region Main form

    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        #region Save label

        /// <summary>
        /// Returns true only when the label was written to a file. It returns false when saving is
        /// not allowed or the user cancels the file dialog. An untitled label (no current file
        /// name) is handled like Save As, and the chosen folder is remembered only when a name was
        /// actually picked.
        /// </summary>
        private bool SaveLabelCommandExecuted()
        {
            // Rechecks the same condition that the command's CanExecute handler uses, so a direct
            // call still does nothing when saving is not allowed.
            if (!SaveLabelCanExecute())
                return false;

            // This is the live template, not a copy; SaveLabelToFile makes the clones it keeps.
            Label labelToSave = CurrentLabel.LabelTemplate;
            string fileFullName = _labelFileState.CurrentFileName;
            if (string.IsNullOrEmpty(fileFullName))
            {
                fileFullName = AskForLabelFileName();
                if (!string.IsNullOrEmpty(fileFullName))
                    _lastUsedLabelFilesFolder = Path.GetDirectoryName(fileFullName);
            }
            // An empty name here means the dialog was cancelled, so nothing is written and the
            // caller gets false.
            if (string.IsNullOrEmpty(fileFullName))
                return false;

            SaveLabelToFile(labelToSave, fileFullName);
            return true;
        }

        private void SaveCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = SaveLabelCanExecute();
        }

        private void SaveCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The result is ignored because a cancelled save needs no further handling here.
            SaveLabelCommandExecuted();
        }

        #endregion

        #region Save as

        /// <summary>
        /// Save As is allowed in exactly the same cases as Save.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool SaveAsCanExecute()
        {
            return SaveLabelCanExecute();
        }

        private void SaveAsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = SaveAsCanExecute();
        }

        private void SaveAsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!SaveAsCanExecute())
                return;

            Label labelToSave = CurrentLabel.LabelTemplate;
            // Unlike Save, this always prompts, even when the label already has a file name.
            string fileFullName = AskForLabelFileName();
            if (string.IsNullOrEmpty(fileFullName))
                return;

            // The folder is updated only after a non-empty name, so cancelling keeps the
            // previously used folder.
            _lastUsedLabelFilesFolder = Path.GetDirectoryName(fileFullName);
            SaveLabelToFile(labelToSave, fileFullName);
        }

        #endregion

        /// <summary>
        /// The file is written first. If label.Save throws, the later lines do not run, so the file
        /// state, the saved-labels list and the caption keep their old values.
        /// </summary>
        private void SaveLabelToFile(Label label, string fileName)
        {
            label.Save(fileName);
            // The state records the file name with no layout name, plus a clone, so later edits to
            // the live template do not change the stored snapshot.
            _labelFileState = new LabelFileState(fileName, null, label.Clone());
            // A separate clone goes into the saved-labels list, so this entry and the file-state
            // snapshot do not share one object.
            _savedLabels.Add(label.Clone(), fileName);
            SaveSavedLabelsMruList();
            UpdateCaption();
            AnimateSavedLabel();
        }

        /// <summary>
        /// Runs only when animation is enabled in settings. If a tab other than index 0 is shown,
        /// the tab content first slides out and back while the selection moves to tab 0. A copy of
        /// the label then shrinks and moves toward the Saved Labels tab item, and the original tab
        /// is selected again. SelectionChanged is detached so these programmatic switches do not
        /// run its handler, and it is reattached in finally even if a step throws.
        /// </summary>
        private void AnimateSavedLabel()
        {
            if (!DYMO.CALROREX.Properties.Settings.Default.EnableAnimation)
                return;

            // All animations use two seconds, so the auto-reversed slide takes four seconds in
            // total.
            Duration duration = new Duration(new TimeSpan(0, 0, 2));
            // Adorners added to this layer are removed again by each storyboard's Completed
            // handler.
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(Content as Visual);
            ContentTabControl.SelectionChanged -= ContentTabControl_SelectionChanged;
            try
            {
                // Kept so the selection can be restored once the animations have started.
                int selectedTabIndex = ContentTabControl.SelectedIndex;

                // Saved Labels tab animation
                if (selectedTabIndex != 0)
                {
                    // Built while the original tab is still selected, before the switch to tab 0
                    // below. Its translate starts at (-5, -5), the same start value the slide
                    // uses.
                    AnimatedAdorner currentTabAdoner = new AnimatedAdorner(ContentTabControl, 1, 5, 5, false);
                    currentTabAdoner.TranslateTransform = new TranslateTransform(-5, -5);

                    // X moves from -5 to -5 minus the tab control width and back again
                    // (AutoReverse). For example, at a width of 600 it goes -5 → -605 → -5.
                    DoubleAnimation movement = new DoubleAnimation(-5, -5 - ContentTabControl.ActualWidth, duration);
                    Storyboard.SetTargetProperty(movement, new PropertyPath("TranslateTransform.X"));
                    movement.AutoReverse = true;
                    Storyboard storyboard = new Storyboard();
                    storyboard.Children.Add(movement);

                    // Layout is forced right after switching, so the second adorner is built
                    // against the tab 0 layout.
                    ContentTabControl.SelectedIndex = 0;
                    ContentTabControl.UpdateLayout();

                    AnimatedAdorner labelsTabAdoner = new AnimatedAdorner(ContentTabControl, 1, 5, 5, false);
                    labelsTabAdoner.TranslateTransform = new TranslateTransform(-5, -5);
                    layer.Add(labelsTabAdoner);

                    layer.Add(currentTabAdoner);
                    layer.Update(ContentTabControl);
                    // Both tab adorners are removed together when the slide finishes, and the tab
                    // control's clip is cleared at the same time.
                    storyboard.Completed += delegate
                                                {
                                                    layer.Remove(labelsTabAdoner);
                                                    layer.Remove(currentTabAdoner);
                                                    ContentTabControl.Clip = null;
                                                };
                    // Only currentTabAdoner is animated; labelsTabAdoner keeps its fixed (-5, -5)
                    // offset.
                    storyboard.Begin(currentTabAdoner);

                    ContentTabControl.SelectedIndex = 0;
                    ContentTabControl.UpdateLayout();
                }

                // Saved Label animation
                AnimatedAdorner labelAdoner = new AnimatedAdorner(CurrentLabel, 0.7, 0, 0, false);
                layer.Add(labelAdoner);

                // The design zoom is divided out and the interface zoom slider value is multiplied
                // in. For example, a tab item height of 24, a label height of 120, a design zoom
                // of 2 and a slider value of 1 give 24 / 120 / 2 × 1 = 0.1.
                double curLabelZoom = GetDesignZoomValue();
                double desLabelZoom = InterfaceZoomSlider.Value;
                double scale = (SavedLabelsTabItem.ActualHeight / CurrentLabel.ActualHeight) / curLabelZoom * desLabelZoom;

                DoubleAnimation scaleX = new DoubleAnimation(1, scale, duration);
                Storyboard.SetTargetProperty(scaleX, new PropertyPath("ScaleTransform.ScaleX"));
                DoubleAnimation scaleY = new DoubleAnimation(1, scale, duration);
                Storyboard.SetTargetProperty(scaleY, new PropertyPath("ScaleTransform.ScaleY"));

                // This is the tab item's origin in the label's coordinates, scaled by the design
                // zoom. For example, (40, -300) at zoom 1.5 becomes (60, -450).
                Point translation = SavedLabelsTabItem.TranslatePoint(new Point(0, 0), CurrentLabel);
                translation = new Point(translation.X * curLabelZoom, translation.Y * curLabelZoom);

                DoubleAnimation moveX = new DoubleAnimation(0, translation.X, duration);
                Storyboard.SetTargetProperty(moveX, new PropertyPath("TranslateTransform.X"));
                DoubleAnimation moveY = new DoubleAnimation(0, translation.Y, duration);
                Storyboard.SetTargetProperty(moveY, new PropertyPath("TranslateTransform.Y"));

                Storyboard labelStoryboard = new Storyboard();
                labelStoryboard.Children.Add(scaleX);
                labelStoryboard.Children.Add(scaleY);
                labelStoryboard.Children.Add(moveX);
                labelStoryboard.Children.Add(moveY);

                // The two ratios add up to 1, so the label speeds up over the first 20% of the two
                // seconds and slows down over the remaining 80%, with no constant-speed part.
                labelStoryboard.AccelerationRatio = 0.2;
                labelStoryboard.DecelerationRatio = 0.8;
                labelStoryboard.Completed += delegate
                                                 {
                                                     layer.Remove(labelAdoner);
                                                 };
                labelStoryboard.Begin(labelAdoner);

                // restore selected tab
                ContentTabControl.SelectedIndex = selectedTabIndex;
            }
            finally
            {
                // Reattached in finally so the handler is never left detached.
                ContentTabControl.SelectionChanged += ContentTabControl_SelectionChanged;
            }
        }

        #region Save as template

        /// <summary>
        /// Needs only a current label with a template; it does not depend on the Save condition.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool SaveAsTemplateCommandCanExecute()
        {
            return CurrentLabel != null && CurrentLabel.LabelTemplate != null;
        }

        private void SaveAsTemplateCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!SaveAsTemplateCommandCanExecute())
                return;

            Label labelToSave = CurrentLabel.LabelTemplate;

            // The last template folder is used if known, otherwise App.LabelTemplatesFolder.
            string initialDirectory = _lastUsedLabelLayoutFilesFolder;
            if (string.IsNullOrEmpty(initialDirectory))
                initialDirectory = App.LabelTemplatesFolder;
            // This overload also receives the label and the current file and layout names.
            string fileFullName = AskForLabelFileName(initialDirectory, labelToSave, _labelFileState.CurrentFileName, _labelFileState.CurrentLayoutName);
            if (string.IsNullOrEmpty(fileFullName))
                return;
            _lastUsedLabelLayoutFilesFolder = Path.GetDirectoryName(fileFullName);

            // A clone is registered, so the template manager's copy does not follow later edits.
            // _labelFileState is left unchanged, so the workspace keeps its previous file or
            // layout association.
            _labelTemplateManager.Add(labelToSave.Clone(), fileFullName, true);
            _labelTemplateManager.Save();
        }

        private void SaveAsTemplateCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = SaveAsTemplateCommandCanExecute();
        }

        #endregion
        #region Open

        private bool OpenLabelCommandCanExecute()
        {
            return CurrentLabel != null;
        }

        private void OpenCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = OpenLabelCommandCanExecute();
        }

        private void OpenCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!OpenLabelCommandCanExecute())
                return;

            // A false result from SaveLabelIfNeeded stops the open before the file dialog is
            // shown.
            if (!SaveLabelIfNeeded(true))
                return;

            OpenFileDialog dialog = new OpenFileDialog();
            dialog.AddExtension = true;
            dialog.CheckFileExists = true;
            dialog.CheckPathExists = true;
            dialog.DereferenceLinks = true;
            dialog.Multiselect = false;
            dialog.Filter = Properties.Resources.OpenLabelDialogFilter;
            dialog.InitialDirectory = GetLabelFilesFolder();
            // ShowDialog returns a nullable bool, and Value is false when the user cancels.
            if (!dialog.ShowDialog().Value)
                return;

            string fileName = dialog.FileName;
            _lastUsedLabelFilesFolder = Path.GetDirectoryName(fileName);
            OpenLabelFromFile(fileName);
        }

        /// <summary>
        /// If LoadLabel returns null, the workspace and the file state are left untouched.
        /// </summary>
        private void OpenLabelFromFile(string fileName)
        {
            Label label = LoadLabel(fileName);
            if (label != null)
                OpenLabelFromFile(label, fileName);
        }

        private void OpenLabelFromFile(Label label, string fileName)
        {
            CurrentLabel.LabelTemplate = label;

            // A file with this extension is loaded, but the recorded name gets a .label extension,
            // so name.ext is recorded as name.label. A later Save therefore writes the .label file
            // instead of the file that was opened.
            if (Consts.IsCalrorex7LabelFileExtension(Path.GetExtension(fileName)))
                fileName = Path.ChangeExtension(fileName, ".label");

            _labelFileState = new LabelFileState(fileName, null, label.Clone());
            UpdateFormControlsOnLabelOpen();
        }

        /// <summary>
        /// Uses the same guards as the Open command. The folder is remembered only after the label
        /// has been opened.
        /// </summary>
        private void OpenLabelFromFileUI(Label label, string fileName)
        {
            if (!OpenLabelCommandCanExecute())
                return;

            if (!SaveLabelIfNeeded(true))
                return;

            OpenLabelFromFile(label, fileName);
            _lastUsedLabelFilesFolder = Path.GetDirectoryName(fileName);
        }

        /// <summary>
        /// Unlike OpenLabelFromFileUI, this does not change the last used label folder.
        /// </summary>
        private void OpenLabelLayoutUI(Label label, string fileName)
        {
            if (!OpenLabelCommandCanExecute())
                return;

            if (!SaveLabelIfNeeded(true))
                return;

            OpenLabelLayout(label, fileName);
        }

        private void OpenLabelLayout(Label label, string layoutName)
        {
            CurrentLabel.LabelTemplate = label;
            // With no file name recorded, a later Save will ask for a file name.
            _labelFileState = new LabelFileState(null, layoutName, label.Clone());
            UpdateFormControlsOnLabelOpen();
        }

        /// <summary>
        /// Must run after LabelTemplate has been replaced, because every flag and control below
        /// reads the new template. The tape and LabelWriter flags are complementary, so a label
        /// with no Info counts as LabelWriter. A label counts as built-in only when its id is found
        /// in CurrentLabel.LabelTypes.
        /// </summary>
        private void UpdateFormControlsOnLabelOpen()
        {
            UpdateCaption();
            ChangePrinter();

            PortraitOrientationMI.IsChecked = CurrentLabel.LabelTemplate.PaperOrientation == PaperOrientation.Portrait;
            LandscapeOrientationMI.IsChecked = CurrentLabel.LabelTemplate.PaperOrientation == PaperOrientation.Landscape;

            IsWorkspaceLabelTape = CurrentLabel != null && CurrentLabel.LabelTemplate != null && CurrentLabel.LabelTemplate.Info != null && LabelType.GetIsTapeLabel(CurrentLabel.LabelTemplate.Info.Id);
            IsWorkspaceLabelLabelWriter = !IsWorkspaceLabelTape;
            IsWorkspaceLabelContinuous = CurrentLabel != null && CurrentLabel.LabelTemplate != null &&
                CurrentLabel.LabelTemplate is ContinuousLabel;
            IsWorkspaceLabelBuiltIn = CurrentLabel != null && CurrentLabel.LabelTemplate != null &&
                CurrentLabel.LabelTypes.LabelTypeById(CurrentLabel.LabelTemplate.Info.Id) != null &&
                    CurrentLabel.LabelTypes.LabelTypeById(CurrentLabel.LabelTemplate.Info.Id).IsBuiltInLabel;

            UpdateUiBorderStyles();

            UpdateTapeWidthCombo();

            UpdateMediaTypeControls();

            // Called last, after the flags, borders, tape widths and media controls have been
            // updated.
            ObjectEditor_OnNewLabel(true);
        }

        /// <summary>
        /// The list is cleared on every call and stays empty for non-tape labels or when no printer
        /// is selected. Otherwise it lists each tape label type that the current printer supports
        /// and selects the one whose id matches the label's; if none matches, nothing is selected.
        /// </summary>
        private void UpdateTapeWidthCombo()
        {
            TapeWidthComboBox.Items.Clear();
            if (!IsWorkspaceLabelTape)
                return;
            if (_printers.CurrentPrinter == null)
                return;
            foreach (LabelType labelType in _labelTypes.Types)
            {
                if (labelType.IsTapeLabel && _printers.CurrentPrinter.IsLabelTypeSupported(labelType.LabelInfo.Info))
                {
                    TapeWidthComboBox.Items.Add(labelType);
                    if (labelType.LabelInfo.Info.Id == CurrentLabel.LabelTemplate.Info.Id)
                    {
                        TapeWidthComboBox.SelectedItem = labelType;
                    }
                }
            }
            
        }
        #endregion
        #region Label file state processing
        /// <summary>
        /// Creates the settings object if it is missing. A label with a file stores that file name
        /// and is marked as not untitled. An untitled label stores its layout name and, unless
        /// IsAlwaysStartWithFile is set, writes OpenedLabelSnapshot (the clone taken at open or
        /// save, not the live template) to LastUsed.label and points LastUsedLabelFile at it.
        /// </summary>
        private void SaveLastUsedLabel()
        {
            LabelFileSettings labelFileSettings = DYMO.CALROREX.Properties.Settings.Default.LabelFileSettings;
            if (labelFileSettings == null)
            {
                labelFileSettings = new LabelFileSettings();
                DYMO.CALROREX.Properties.Settings.Default.LabelFileSettings = labelFileSettings;
            }

            if (!string.IsNullOrEmpty(_labelFileState.CurrentFileName))
            {
                labelFileSettings.LastUsedLabelFile = _labelFileState.CurrentFileName;
                labelFileSettings.LastUsedLayoutName = string.Empty;
                labelFileSettings.IsLastUsedFileUntitled = false;
            }
            else
            {
                labelFileSettings.LastUsedLabelFile = string.Empty;
                labelFileSettings.LastUsedLayoutName = _labelFileState.CurrentLayoutName;
                labelFileSettings.IsLastUsedFileUntitled = true;

                // save untitled file in its current state
                if (!labelFileSettings.IsAlwaysStartWithFile && _labelFileState.OpenedLabelSnapshot != null)
                {
                    // CreateDirectory does nothing if the folder already exists, so this is fine
                    // on every call.
                    Directory.CreateDirectory(App.StoredLabelsFolder);
                    string StoredLabelFile = Path.Combine(App.StoredLabelsFolder, "LastUsed.label");
                    try
                    {
                        _labelFileState.OpenedLabelSnapshot.Save(StoredLabelFile);
                        labelFileSettings.LastUsedLabelFile = StoredLabelFile;
                    }
                    catch (Exception ex)
                    {
                        // If writing fails, LastUsedLabelFile keeps the empty value set above.
                        Trace.TraceError("SaveLastUsedLabel(): unable to save label: {0}", ExceptionUtils.GetExceptionTraceInfo(ex));
                    }
                }
            }

            // This only logs a warning; the settings have already been updated above.
            if (CurrentLabel == null || CurrentLabel.LabelTemplate == null)
                Trace.TraceWarning("MainForm.SaveLastUsedLabel(): no label to save");
        }

        /// <summary>
        /// AlwaysStartWithFileName takes priority over LastUsedLabelFile. Null is returned when the
        /// settings are missing, no name is set, the file does not exist, loading throws, or no
        /// installed printer supports the label type.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private LabelFileState LoadLastUsedLabel()
        {
            string labelFileName = string.Empty;
            string layoutName = string.Empty;

            LabelFileSettings labelFileSettings = DYMO.CALROREX.Properties.Settings.Default.LabelFileSettings;
            if (labelFileSettings == null)
            {
                Trace.TraceInformation("MainForm.LoadLastUsedLabel: Settings.Default.LabelFileSettings == null");
                return null;
            }

            string fileName = labelFileSettings.AlwaysStartWithFileName;

            if (string.IsNullOrEmpty(fileName))
                fileName = labelFileSettings.LastUsedLabelFile;
            if (string.IsNullOrEmpty(fileName))
            {
                Trace.TraceWarning("MainForm.LoadLastUsedLabel: no label to load");
                return null;
            }

            if (!File.Exists(fileName))
            {
                Trace.TraceWarning("MainForm.LoadLastUsedLabel: file '{0}' does not exists", fileName);
                return null;
            }

            Label label = null;
            try
            {
                label = Label.Load(fileName);

                // ensure that label type is available for currently installed printers
                if (!this.Printers.IsLabelTypeSupported(label.Info))
                {
                    Trace.TraceWarning("MainWindow.LoadLastUsedLabel(): label is loaded, but it is not supported by installed printers, return null");
                    label = null;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("MainForm.LoadLastUsedLabel(): unable to load label file: {0}", ExceptionUtils.GetExceptionTraceInfo(ex));
            }

            if (label == null)
                return null;

            // A label restored from the untitled LastUsed.label gets only its layout name and
            // stays untitled. In every other case the file name is kept, so a later Save goes back
            // to that file.
            if (labelFileSettings.IsAlwaysStartWithFile || !labelFileSettings.IsLastUsedFileUntitled)
                labelFileName = fileName;
            else
                layoutName = labelFileSettings.LastUsedLayoutName;

            // The loaded label itself is stored in the state, not a clone.
            return new LabelFileState(labelFileName, layoutName, label);
        }
        #endregion

        #region INPLACE EDITOR

        /// <summary>
        /// Created on first access and reused afterwards. It starts hidden, with no border or
        /// padding, has the properties command binding, and sits on DesignCanvas at the highest
        /// Z-index so it draws above the label.
        /// </summary>
        public DymoRichTextBox InplaceEditor
        {
            get
            {
                if (_inplaceEditor == null)
                {
                    _inplaceEditor = new DymoRichTextBox();
                    _inplaceEditor.BorderThickness = new Thickness(0);
                    _inplaceEditor.Padding = new Thickness(0);
                    _inplaceEditor.Resources.Add("paragraphStyle", (Style)FindResource("DymoRichEditStyle"));
                    _inplaceEditor.Visibility = Visibility.Collapsed;
                    _inplaceEditor.LostKeyboardFocus += InplaceEditor_LostKeyboardFocus;
                    _inplaceEditor.KeyDown += new KeyEventHandler(InplaceEditor_KeyDown);
                    _inplaceEditor.CommandBindings.Add(_objEditorPropertiesCmdBnd);
                    DesignCanvas.Children.Add(_inplaceEditor);
                    Panel.SetZIndex(_inplaceEditor, int.MaxValue);
                }
                return _inplaceEditor;
            }
        }
        /// <summary>
        /// Escape cancels, and Ctrl+Enter commits and marks the key handled. Ctrl+P commits but
        /// leaves the key unhandled so it keeps routing. Comparing with Keyboard.Modifiers means
        /// Ctrl must be the only modifier held, so Ctrl+Shift+Enter does nothing here.
        /// </summary>
        private void InplaceEditor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                InplaceEditor_CloseEdit(false);
                e.Handled = true;
                return;
            }
            if (ModifierKeys.Control == Keyboard.Modifiers && e.Key == System.Windows.Input.Key.Return)
            {
                InplaceEditor_CloseEdit(true);
                e.Handled = true;
            } else if (ModifierKeys.Control == Keyboard.Modifiers && e.Key == System.Windows.Input.Key.P)
            {
                InplaceEditor_CloseEdit(true);
            }
        }

        /// <summary>
        /// Returns true only for objects that implement IStyledTextInplaceEditable. For any other
        /// object (or null) no edit starts, but UpdateInsertSymbolForm is still called with false.
        /// The modified flag is reset on every call.
        /// </summary>
        bool InplaceEditor_Edit(LayoutInfo layoutInfo)
        {
            bool result = false;

            _isInplaceEditorContentModified = false;

            if (layoutInfo != null && layoutInfo.LabelObject is IStyledTextInplaceEditable)
            {
                // The undo point is taken before any change. The matching redo point is saved only
                // when a commit actually changes something.
                _inplaceEditAction = new InplaceEditAction(CurrentLabel, "Inplace edit text");
                _inplaceEditAction.SaveUndo(CurrentLabel.LabelTemplate, CurrentLabel.GlobalAddressBuffer);

                IStyledTextInplaceEditable editable = (IStyledTextInplaceEditable)layoutInfo.LabelObject;
                _currentEditObj = layoutInfo.LabelObject;
                // CloseEdit compares against this clone and restores from it when the edit is
                // cancelled.
                _currentEditObjClone = _currentEditObj.Clone() as LabelObject;


                
                Rect editorBounds;

                // Uses the first resolution of the current printer. If its X is 0, the editor
                // falls back to the plain object bounds.
                Resolution resolution = FP.First(_printers.CurrentPrinter.Printer.Resolutions);
                if (resolution.X != 0)
                    editorBounds = InplaceEditor.GetControlBounds(editable.GetEditAreaBounds(layoutInfo.ObjectBounds, resolution, CurrentLabel.FlowDirection));
                else
                    editorBounds = InplaceEditor.GetControlBounds(layoutInfo.ObjectBounds);

                // The editor is placed in canvas coordinates, at the label's offset plus the edit
                // bounds. For example, a label at left 30 with bounds left 12 puts the editor at
                // 42.
                Canvas.SetLeft(InplaceEditor, Canvas.GetLeft(CurrentLabel) + editorBounds.Left);
                Canvas.SetTop(InplaceEditor, Canvas.GetTop(CurrentLabel) + editorBounds.Top);

                InplaceEditor.Width = editorBounds.Width;
                InplaceEditor.Height = editorBounds.Height;

                InplaceEditor.SetDymoTextBlock(editable.DymoTextBlock);

                AddressObject addrObj = layoutInfo.LabelObject as AddressObject;
                if (addrObj != null)
                {
                    string str = addrObj.TextData.Text.Replace("\r\n", "\n");
                    // Line breaks are normalized to \n and the text is compared without regard to
                    // case. When it matches either constant, the editor starts empty, using the
                    // first line's font and the object's color, and the flag lets a blank commit
                    // bring back the original text.
                    if (str.ToLower() == ctDymoAddr1.ToLower() || str.ToLower() == ctDymoAddr2.ToLower())
                    {
                        InplaceEditor.GetTextBlock().StyledText = new StyledText(string.Empty,
                                                                                 new TextStyle(
                                                                                     addrObj.LinesFontInfoCollection[0],
                                                                                     addrObj.ForegroundColor));
                        _restoreAddrTextIfBlank = true;
                    }
                }

                InplaceEditor.DefaultTextStyle = editable.DefaultTextStyle;
                InplaceEditor.LineStylesOnPaste = editable.LineStylesOnPaste;
                // Only continuous labels let the editor resize. CloseEdit removes these handlers
                // under the same check.
                if (CurrentLabel.LabelTemplate is ContinuousLabel)
                {
                    InplaceEditor.ResizeRequest += new ResizeRequestEventHandler(InplaceEditor_ResizeRequest);
                    InplaceEditor.SizeChanged += InplaceEditor_SizeChanged;
                }
                // A transparent background is shown as white. Any other alpha is forced to full
                // opacity, so A = 128 becomes 255.
                Color backColor = layoutInfo.LabelObject.BackgroundColor;
                if (backColor.A == 0)
                    backColor = Colors.White;
                else
                    backColor.A = 255;

                InplaceEditor.Background = new SolidColorBrush(backColor);

                ObjectEditor_DisableTextToolbar();
                InplaceEditor_InitToolbar();

                InplaceEditor.Visibility = Visibility.Visible;
                InplaceEditor.SelectAll();
                // Setting UndoLimit clears the RichTextBox undo history, so this session cannot
                // undo into earlier text; -1 then allows unlimited undo.
                InplaceEditor.UndoLimit = 0;
                InplaceEditor.UndoLimit = -1;
                InplaceEditor.Focus();
                result = true;
            }

            UpdateInsertSymbolForm(result);

            return result;
        }

        private void InplaceEditor_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ObjectEditor_RefreshPreview(true);
        }

        /// <summary>
        /// The incoming text block is assigned to the live object first, so the computed bounds
        /// reflect the new text. Size.Empty is returned when there is no editable object or no
        /// layout info. A cancel later restores the object's text from the clone.
        /// </summary>
        private Size InplaceEditor_ResizeRequest(DymoRichTextBox sender, ResizeRequestEventArgs e)
        {
            Size editorSize = Size.Empty;
            IStyledTextInplaceEditable editable = _currentEditObj as IStyledTextInplaceEditable;
            if (editable != null)
            {
                editable.DymoTextBlock = e.TextBlock;
                LayoutInfo layoutInfo = CurrentLabel.GetLayoutInfo(_currentEditObj);
                if (layoutInfo != null)
                {
                    Rect editorBounds;
                    Resolution resolution = FP.First(_printers.CurrentPrinter.Printer.Resolutions);
                    if (resolution.X != 0)
                        editorBounds = sender.GetControlBounds(editable.GetEditAreaBounds(layoutInfo.ObjectBounds, resolution, CurrentLabel.FlowDirection));
                    else
                        editorBounds = sender.GetControlBounds(layoutInfo.ObjectBounds);
                    editorSize = editorBounds.Size;
                }
            }
            return editorSize;
        }
        public bool IsInplaceEditorContentModified
        {
            get { return _isInplaceEditorContentModified; }
        }

        /// <summary>
        /// Always hides the editor, clears the edit fields and gives focus back to the label,
        /// whether the edit was committed or cancelled.
        /// </summary>
        private void InplaceEditor_CloseEdit(bool bAcceptUpdate)
        {
            InplaceEditor_FinitToolbar();

            InplaceEditor.Visibility = Visibility.Hidden;

            IStyledTextInplaceEditable editable = _currentEditObj as IStyledTextInplaceEditable;
            if (editable != null)
            {
                if (CurrentLabel.LabelTemplate is ContinuousLabel)
                {
                    InplaceEditor.ResizeRequest -= InplaceEditor_ResizeRequest;
                    InplaceEditor.SizeChanged -= InplaceEditor_SizeChanged;
                }
                if (bAcceptUpdate)
                {
                    // Tag is set to true when the text of a variable object differs from the
                    // editor's text.
                    if (editable.DymoTextBlock.StyledText.String != InplaceEditor.GetTextBlock().StyledText.String && _currentEditObj.IsVariable)
                    {
                        _currentEditObj.Tag = true;
                    }

                    IDymoTextBlock textBlock = InplaceEditor.GetTextBlock();
                    IStyledTextInplaceEditable editableClone = _currentEditObjClone as IStyledTextInplaceEditable;
                    // A blank commit of placeholder address text falls back to the clone's block.
                    // The comparison below then finds no change, so nothing is recorded.
                    if (_restoreAddrTextIfBlank && string.IsNullOrEmpty(textBlock.StyledText.String))
                    {
                        textBlock = editableClone.DymoTextBlock;
                    }
                    _restoreAddrTextIfBlank = false;

                    // A change means the styled text or any of the four layout properties differs
                    // from the clone. Only then are the block assigned, the modified flag set and
                    // the undo action pushed.
                    if (!textBlock.StyledText.Equals(editableClone.DymoTextBlock.StyledText) ||
                        textBlock.HorizontalAlignment != editableClone.DymoTextBlock.HorizontalAlignment ||
                        textBlock.VerticalAlignment != editableClone.DymoTextBlock.VerticalAlignment ||
                        textBlock.FitMode != editableClone.DymoTextBlock.FitMode ||
                        textBlock.Verticalized != editableClone.DymoTextBlock.Verticalized)
                    {
                        _isInplaceEditorContentModified = true;
                        editable.DymoTextBlock = textBlock;

                        if (_currentEditObj.IsVariable)
                        {
                            PrintManager.IsPrintFromAddressBook = false;
                        }
                        if (_currentEditObj is AddressObject)
                        {
                            // The global address buffer receives only the plain string, without
                            // styles.
                            CurrentLabel.GlobalAddressBuffer = textBlock.StyledText.String;
                        }

                        if (_inplaceEditAction != null)
                        {
                            _inplaceEditAction.SaveRedo(CurrentLabel.LabelTemplate, CurrentLabel.GlobalAddressBuffer);
                            _objEditorUndoStack.AddAction(_inplaceEditAction);
                        }
                    }
                }
                else
                {
                    // Cancelling restores the clone's block, which also undoes any assignments
                    // made by ResizeRequest.
                    IStyledTextInplaceEditable editableClone = _currentEditObjClone as IStyledTextInplaceEditable;
                    if (editableClone != null)
                        editable.DymoTextBlock = editableClone.DymoTextBlock;
                }
                CurrentLabel.UpdatePreview();
            }

            // An undo action that was not pushed above is discarded here.
            _inplaceEditAction = null;
            _currentEditObj = null;
            _currentEditObjClone = null;

            ObjectEditor_UpdateMenuAndToolbarState();
            CurrentLabel.Focus();
        }
        #endregion
    }
    #endregion
}
