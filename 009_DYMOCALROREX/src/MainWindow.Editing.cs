/*
 * Runs the main window's label editing: starting new labels from layouts, asking to save changed
 * labels, keeping the caption current, and editing the objects on the design surface. Object edits
 * run through LabelEditAction, so each command becomes one undo step on _objEditorUndoStack. After
 * an edit the preview is refreshed and, where needed, the selection kept in _selectedObjs and
 * _allLabelObjs is rebuilt. Die-cut labels hold objects at free bounds, while continuous labels
 * hold them in nested cells, so insert, remove, align, move and z-order branch on the label kind.
 * Dropped objects, dropped files and clipboard pictures all end in ObjectEditor_AddLabelObject,
 * and smart paste prints one label per text it reads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DYMO.CALROREX.Properties;
using DYMO.ArtPortfolio.ViewModels;
using DYMO.CALROREX.Runtime;
using DYMO.Common;
using DYMO.SmartPaste;
using Microsoft.Win32;
using Label = DYMO.CALROREX.Runtime.Label;

namespace DYMO.CALROREX
{
    /// <summary>
    /// New label and recent layouts, the save prompts and caption, the object editor's edit
    /// commands (clipboard, delete, order, align, resize, rotate), insert and drop of objects,
    /// the clip-art panel, smart paste and screen grab of the main window.
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>Saved labels to add to the list once it is loaded (the list loads at start).</summary>
        private readonly ActionQueue _savedLabelsInitializingQueue = new ActionQueue();
        /// <summary>
        /// Filled on first use by RecentTemplatesList; setting it to null makes the next access
        /// read the recent layouts file again.
        /// </summary>
        private RecentTemplates _recentTemplates;
        /// <summary>
        /// Null until the Insert tab is first shown or ClipartModel is first used;
        /// ContentTabControl_SelectionChanged uses null as its not-yet-loaded test.
        /// </summary>
        private ClipartViewModel _clipartViewModel;
        private Visibility _usVisiblity = L10n.USVisiblity;
        /// <summary>
        /// The window title before the first caption update. Keeping it means each update puts the
        /// file name in front of the same base title instead of in front of the previous caption.
        /// </summary>
        private string _applicationTitle;

        public Visibility USVisiblity
        {
            get { return _usVisiblity; }
            // Raises the change notification on every set, even when the value is the same.
            set { _usVisiblity = value; OnPropertyChanged("USVisiblity"); }
        }

        /// <summary>Runs actions at once; a later start-up step may hold them back.</summary>
        private class ActionQueue
        {
            /// <summary>
            /// Invokes the action at once on the calling thread, so any exception from the action
            /// reaches the caller.
            /// </summary>
            public void Run(Action action)
            {
                action();
            }
        }

        #region New label, recent layouts
        /// <summary>
        /// Executed falls back to the current label's type and orientation and searches the layout
        /// manager's layouts, so all three must exist.
        /// </summary>
        private void NewLabelCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CurrentLabel != null && CurrentLabel.LabelTemplate != null && _labelTemplateManager != null;
        }

        /// <summary>
        /// Opens a new label from the layout the command names (a TemplateInfo or a LabelType),
        /// else from the best layout for the current label type, else an empty label of that type.
        /// </summary>
        private void NewLabelCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A TemplateInfo parameter, as from a layout list, is used as it is; any other
            // parameter goes through the label type fallback below.
            TemplateInfo template = e.Parameter as TemplateInfo;
            if (template == null)
            {
                LabelType labelType = e.Parameter as LabelType;
                // Without a LabelType parameter, null included, the current label's type is kept,
                // so the command starts a fresh label of the same stock.
                Runtime.LabelInfo info = labelType != null ? labelType.LabelInfo.Info : CurrentLabel.LabelTemplate.Info;
                // Only layouts whose label type Id equals this info's Id qualify, and recent
                // layouts are preferred over the region's list.
                template = GetBestTemplate(new List<Runtime.LabelInfo> { info }, RecentTemplatesList, _labelTemplateManager.Templates);
                if (template == null || template.LabelTemplate == null)
                {
                    // When no layout fits, an empty die-cut or continuous label of the type is
                    // built; CreateEmptyLabel gives null for any other info kind, and then nothing
                    // opens.
                    Label label = CreateEmptyLabel(info, labelType != null ? labelType.LabelInfo.DefaultOrientation : CurrentLabel.LabelTemplate.PaperOrientation);
                    if (label != null)
                        OpenNewLabelLayout(label, null);
                    return;
                }
            }
            // A TemplateInfo without a label template opens nothing.
            if (template.LabelTemplate != null)
                OpenNewLabelLayout(template.LabelTemplate.Clone(), template.TemplateName);
        }

        private void OpenNewLabelLayout(Label label, string layoutName)
        {
            // If the user cancels the save prompt or the save dialog, the current label stays open
            // and unchanged.
            if (!SaveLabelIfNeeded(true))
                return;
            OpenLabelLayout(label, layoutName);
            // Default address text is filled in after the layout opens.
            // ObjectEditor_InitAddressObjectText then retakes the snapshot, so that text alone
            // does not count as an unsaved change.
            ObjectEditor_InitAddressObjectText();
        }

        /// <summary>
        /// Only die-cut and continuous label infos are handled; others give null. The die-cut label
        /// gets default media, and the continuous label starts in auto length mode with length 0.
        /// </summary>
        private static Label CreateEmptyLabel(Runtime.LabelInfo info, PaperOrientation orientation)
        {
            if (info is DieCutLabelInfo)
                return new DieCutLabel(orientation, (DieCutLabelInfo)info, null, MediaType.Default, false);
            if (info is ContinuousLabelInfo)
                return new ContinuousLabel(orientation, (ContinuousLabelInfo)info, LabelLengthMode.Auto, 0);
            return null;
        }

        /// <summary>
        /// Reads the recent layouts file on first access only; later accesses reuse the list until
        /// _recentTemplates is cleared.
        /// </summary>
        private RecentTemplates RecentTemplatesList
        {
            get
            {
                if (_recentTemplates == null)
                {
                    _recentTemplates = new RecentTemplates();
                    _recentTemplates.Load(App.RecentTemplatesXmlPath);
                }
                return _recentTemplates;
            }
        }

        /// <summary>
        /// The layout to start a label of one of the given label types with: the most recent of
        /// the recent layouts, else the first layout of the list for the user's market region.
        /// </summary>
        private static TemplateInfo GetBestTemplate(List<Runtime.LabelInfo> availableLabels, RecentTemplates recentTemplates, IEnumerable<TemplateInfo> templates)
        {
            // A layout fits when it has a label template with info whose Id matches any non-null
            // entry of availableLabels. For example, with one info of Id X in the list, only
            // layouts of type X fit.
            Func<TemplateInfo, bool> fits = ti => ti.LabelTemplate != null && ti.LabelTemplate.Info != null
                && availableLabels.Any(li => li != null && li.Id == ti.LabelTemplate.Info.Id);
            // Recent layouts are searched in list order, so the first fitting entry wins; a null
            // recent list goes straight to the full list.
            TemplateInfo best = recentTemplates == null ? null : recentTemplates.FirstOrDefault(fits);
            // Layouts outside the user's market region are never picked from the full list; the
            // result is null when nothing fits.
            return best ?? templates.Where(ti => L10n.IsIncluded(ti.MarketRegion)).FirstOrDefault(fits);
        }

        private void RecentTemplatesComboBox_DropDownOpened(object sender, EventArgs e)
        {
            // The recent layouts (read again from their file) first, then the saved and built-in layouts.
            _recentTemplates = null;
            // Concat keeps the recent layouts at the top and removes no duplicates, so a layout
            // can appear both as recent and in the full list.
            RecentTemplatesComboBox.ItemsSource = RecentTemplatesList.Concat(_labelTemplateManager.Templates.Where(ti => L10n.IsIncluded(ti.MarketRegion))).ToList();
            // No item is preselected, so DropDownClosed finds a selection only when the user picks
            // one.
            RecentTemplatesComboBox.SelectedIndex = -1;
        }

        /// <summary>The layout picked in the box opens as a new label.</summary>
        private void RecentTemplatesComboBox_DropDownClosed(object sender, EventArgs e)
        {
            TemplateInfo template = RecentTemplatesComboBox.SelectedItem as TemplateInfo;
            if (template != null && template.LabelTemplate != null)
                OpenNewLabelLayout(template.LabelTemplate.Clone(), template.TemplateName);
            // The box is reset so the same layout can be picked again and no stale choice stays
            // shown.
            RecentTemplatesComboBox.SelectedIndex = -1;
        }

        private void RecentTemplatesMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Opening the drop-down raises DropDownOpened, which refills the list before it shows.
            RecentTemplatesComboBox.IsDropDownOpen = true;
        }
        #endregion

        #region Save prompts, caption
        private bool SaveLabelCanExecute()
        {
            return CurrentLabel != null && CurrentLabel.LabelTemplate != null;
        }

        /// <summary>
        /// Asks whether to save a label changed since it was opened or saved. False when the user
        /// cancels (or the save dialog is cancelled): the caller then stops.
        /// </summary>
        private bool SaveLabelIfNeeded(bool canCancel)
        {
            // There is no prompt when no label is open, when no snapshot was taken, or when the
            // label still equals the snapshot, so an unchanged label closes silently.
            if (!SaveLabelCanExecute() || _labelFileState.OpenedLabelSnapshot == null
                || _labelFileState.OpenedLabelSnapshot.Equals(CurrentLabel.LabelTemplate))
                return true;
            // Without canCancel only Yes and No are offered, so the method then returns false only
            // when the save itself returns false.
            MessageBoxResult result = MessageBox.Show(this, Strings.SaveLabelConfirm, Title,
                canCancel ? MessageBoxButton.YesNoCancel : MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Cancel)
                return false;
            if (result == MessageBoxResult.No)
                return true;
            return SaveLabelCommandExecuted();
        }

        private string GetLabelFilesFolder()
        {
            // Prefers the folder last used for label files; until one is set, the application's
            // labels folder is used.
            return !string.IsNullOrEmpty(_lastUsedLabelFilesFolder) ? _lastUsedLabelFilesFolder : App.LabelsFolder;
        }

        private string AskForLabelFileName()
        {
            return AskForLabelFileName(GetLabelFilesFolder(), CurrentLabel.LabelTemplate, _labelFileState.CurrentFileName, _labelFileState.CurrentLayoutName);
        }

        /// <summary>Save dialog; proposes the current file name, else the layout name, else a free name for the label.</summary>
        private string AskForLabelFileName(string initialDirectory, Label label, string currentFileName, string currentLayoutName)
        {
            // The .label extension is added when the user types none, and overwriting an existing
            // file asks for confirmation.
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.AddExtension = true;
            dialog.DefaultExt = ".label";
            dialog.OverwritePrompt = true;
            dialog.Filter = Properties.Resources.OpenLabelDialogFilter;
            dialog.FilterIndex = 1;
            dialog.InitialDirectory = initialDirectory;
            // Only the bare name is proposed: a current file Box.label in any folder proposes Box,
            // and the initial directory supplies the folder.
            if (!string.IsNullOrEmpty(currentFileName))
                dialog.FileName = Path.GetFileNameWithoutExtension(currentFileName);
            else if (!string.IsNullOrEmpty(currentLayoutName))
                dialog.FileName = currentLayoutName;
            else
                dialog.FileName = Path.GetFileNameWithoutExtension(LabelTemplateUtils.GenerateUniqueLabelFileName(initialDirectory, label));
            // Null when the dialog is cancelled or closed; otherwise the full chosen path.
            return dialog.ShowDialog(this) == true ? dialog.FileName : null;
        }

        /// <summary>"file - (window title)", the layout name or "Untitled" for labels not saved.</summary>
        private void UpdateCaption()
        {
            // A saved label shows its file name with extension but not its folder.
            string name = !string.IsNullOrEmpty(_labelFileState.CurrentFileName) ? Path.GetFileName(_labelFileState.CurrentFileName)
                : !string.IsNullOrEmpty(_labelFileState.CurrentLayoutName) ? _labelFileState.CurrentLayoutName : Strings.Untitled;
            // The first call captures the base title and later calls reuse it. For example, base
            // title T and file Box.label give "Box.label - T" every time, not "Box.label -
            // Box.label - T".
            if (_applicationTitle == null)
                _applicationTitle = Title;
            Title = string.Format("{0} - {1}", name, _applicationTitle);
        }
        #endregion

        #region Object editor commands
        /// <summary>
        /// True only while the in-place text editor exists and is visible.
        /// </summary>
        private bool IsInplaceEditing
        {
            get { return _inplaceEditor != null && _inplaceEditor.Visibility == Visibility.Visible; }
        }

        /// <summary>While text is edited in place the text box handles the edit commands itself.</summary>
        private void ObjectEditor_CanExecuteOnSelection(CanExecuteRoutedEventArgs e)
        {
            // Needs at least one selected object. ContinueRouting is set only during in-place
            // editing, so the command goes on past this binding.
            e.CanExecute = !IsInplaceEditing && _selectedObjs.Count > 0;
            e.ContinueRouting = IsInplaceEditing;
        }

        private void ObjectEditor_CutCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) { ObjectEditor_CanExecuteOnSelection(e); }
        private void ObjectEditor_CopyCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) { ObjectEditor_CanExecuteOnSelection(e); }
        private void ObjectEditor_DeleteCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) { ObjectEditor_CanExecuteOnSelection(e); }
        private void ObjectEditor_RotateObjectCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) { ObjectEditor_CanExecuteOnSelection(e); }
        /// <summary>
        /// Available for a selection, or for the object being edited in place even when nothing is
        /// selected.
        /// </summary>
        private void ObjectEditor_ObjectPropertiesCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e) { e.CanExecute = _selectedObjs.Count > 0 || _currentEditObj != null; }

        private void ObjectEditor_InplaceEditCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // At least one selected object must support in-place styled text editing.
            e.CanExecute = !IsInplaceEditing && _selectedObjs.Any(o => o.LabelObject is IStyledTextInplaceEditable);
        }

        private void ObjectEditor_AlignObjectsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs two or more objects and a die-cut label, the only kind whose objects have free
            // bounds to line up.
            e.CanExecute = !IsInplaceEditing && _selectedObjs.Count > 1 && CurrentLabel.LabelTemplate is DieCutLabel;
        }

        private void ObjectEditor_ResizeObjectsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs at least two objects to compare; unlike align, the label kind is not tested.
            e.CanExecute = !IsInplaceEditing && _selectedObjs.Count > 1;
        }

        private void ObjectEditor_PasteCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs the editor's own object format on the clipboard; plain text or pictures do not
            // enable paste.
            e.CanExecute = !IsInplaceEditing && CurrentLabel.LabelTemplate != null && Clipboard.ContainsData(LabelObjectDataList.Format);
            e.ContinueRouting = IsInplaceEditing;
        }

        private void ObjectEditor_SelAllCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs at least one object on the label to select.
            e.CanExecute = !IsInplaceEditing && CurrentLabel.LabelTemplate != null && CurrentLabel.LabelTemplate.LabelObjects.Any();
            e.ContinueRouting = IsInplaceEditing;
        }

        private void ObjectEditor_CutCommand_Executed(object sender, ExecutedRoutedEventArgs e) { _cmCut_Click(sender, e); }
        private void ObjectEditor_CopyCommand_Executed(object sender, ExecutedRoutedEventArgs e) { ObjectEditor_CopySelected(); }
        private void ObjectEditor_PasteCommand_Executed(object sender, ExecutedRoutedEventArgs e) { ObjectEditor_PasteOverSelected(); }
        private void ObjectEditor_SelAllCommand_Executed(object sender, ExecutedRoutedEventArgs e) { ObjectEditor_SelectAll(); }
        private void ObjectEditor_DeleteCommand_Executed(object sender, ExecutedRoutedEventArgs e) { ObjectEditor_DeleteSelected(); }
        private void ObjectEditor_InplaceEditCommand_Executed(object sender, ExecutedRoutedEventArgs e) { ObjectEditor_InplaceEditSelected(); }

        private void ObjectEditor_ObjectPropertiesCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Any open in-place edit is closed first, with true as its argument, before the
            // more-options handler runs.
            if (_currentEditObj != null)
                InplaceEditor_CloseEdit(true);
            ObjectEditor_MoreOptionsBtn_Click(sender, e);
        }

        /// <summary>Lines the selected objects up on the last selected one (its left edge; Parameter: Left, Center, Right, Top, Middle, Bottom).</summary>
        private void ObjectEditor_AlignObjectsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The last selected object is the anchor. It is aligned to its own edge too, so it
            // stays where it is. For Center, an anchor at X 100 and 200 wide and an object 50 wide
            // give X = 100 + (200 - 50) / 2 = 175.
            Rect anchor = _selectedObjs[_selectedObjs.Count - 1].Bounds;
            // A missing or non-string parameter, and any name that is not listed, fall to the
            // default: left alignment.
            string how = e.Parameter as string ?? "Left";
            ObjectEditor_ChangeSelectedBounds("Align objects", b =>
            {
                switch (how)
                {
                    case "Center": b.X = anchor.Left + (anchor.Width - b.Width) / 2; break;
                    case "Right": b.X = anchor.Right - b.Width; break;
                    case "Top": b.Y = anchor.Top; break;
                    case "Middle": b.Y = anchor.Top + (anchor.Height - b.Height) / 2; break;
                    case "Bottom": b.Y = anchor.Bottom - b.Height; break;
                    default: b.X = anchor.Left; break;
                }
                return b;
            });
        }

        /// <summary>Resize dialog: the selected objects shrink to the smallest or grow to the largest of them.</summary>
        private void ObjectEditor_ResizeObjectsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ResizeObjectDlg dlg = new ResizeObjectDlg(CurrentLabel.LabelTemplate);
            dlg.Owner = this;
            if (dlg.ShowDialog() != true)
                return;
            // Gives the smallest or largest of all the selected sizes for the chosen type, else
            // the object's own size. Widths 40, 60 and 90 with shrink give 40 for each object.
            Func<ResizeObjectDlg.ResizeType, double, IEnumerable<double>, double> size = (type, current, all) =>
                type == ResizeObjectDlg.ResizeType.ShrinkToSmallet ? all.Min() : type == ResizeObjectDlg.ResizeType.GrowToLargest ? all.Max() : current;
            // The bounds are captured before any change, so every object is compared with the
            // sizes as they were before the resize.
            List<Rect> bounds = _selectedObjs.Select(o => o.Bounds).ToList();
            ObjectEditor_ChangeSelectedBounds("Resize objects", b => new Rect(b.X, b.Y,
                size(dlg.WidthResizeType, b.Width, bounds.Select(r => r.Width)), size(dlg.HeightResizeType, b.Height, bounds.Select(r => r.Height))));
        }

        /// <summary>Rotates the selected objects a quarter turn further (menu items Rotate0..270 set a rotation).</summary>
        private void ObjectEditor_RotateObjectCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            LabelEditAction.ExecuteLabelEditAction(CurrentLabel, _objEditorUndoStack, delegate
            {
                foreach (ObjInfo o in _selectedObjs)
                    o.LabelObject.Rotation = (WidgetRotation)(((int)o.LabelObject.Rotation + 90) % 360);
            });
            // The preview and the menu and toolbar state are refreshed after the undo step is
            // recorded.
            ObjectEditor_RefreshPreview(false);
            ObjectEditor_UpdateMenuAndToolbarState();
        }

        /// <summary>Moves/resizes every selected die-cut object as one undo step.</summary>
        private void ObjectEditor_ChangeSelectedBounds(string actionName, Func<Rect, Rect> change)
        {
            // The undo snapshot is taken before any object changes and the redo snapshot after all
            // of them, so one undo reverts the whole batch.
            LabelEditAction action = new LabelEditAction(CurrentLabel, actionName);
            action.SaveUndo(CurrentLabel.LabelTemplate);
            // A copy is iterated, so the loop is not disturbed if reselecting changes
            // _selectedObjs.
            foreach (ObjInfo o in _selectedObjs.ToArray())
            {
                // The label returns the resulting bounds, and the object is reselected with them
                // unless they are empty.
                Rect bounds = CurrentLabel.ResizeLabelObject(o.LabelObject, change(o.Bounds));
                if (!bounds.IsEmpty)
                    ObjectEditor_Select(o.LabelObject, bounds, false);
            }
            action.SaveRedo(CurrentLabel.LabelTemplate);
            _objEditorUndoStack.AddAction(action);
            ObjectEditor_RefreshPreview(false);
        }

        /// <summary>Arrows move the selection by one pixel, with Ctrl by ten.</summary>
        private void ObjectEditor_MoveSelectedByKeyboard(Key key, bool ctrl)
        {
            // Keyboard moves work only on die-cut labels that have a selection.
            if (!(CurrentLabel.LabelTemplate is DieCutLabel) || _selectedObjs.Count == 0)
                return;
            double step = ctrl ? 10 : 1;
            // Any key other than Left, Right or Up moves down. Ctrl+Left gives an offset of (-10,
            // 0).
            Vector offset = key == Key.Left ? new Vector(-step, 0) : key == Key.Right ? new Vector(step, 0)
                : key == Key.Up ? new Vector(0, -step) : new Vector(0, step);
            // Each key press is its own undo step named Move objects.
            ObjectEditor_ChangeSelectedBounds("Move objects", b => Rect.Offset(b, offset));
        }

        private void ObjectEditor_CopySelected()
        {
            LabelObjectDataList list = new LabelObjectDataList();
            foreach (ObjInfo o in _selectedObjs)
                list.Add(new LabelObjectData(o.LabelObject, o.Bounds));
            // The clipboard is left as it was when nothing is selected, so objects copied earlier
            // can still be pasted.
            if (list.Count > 0)
                Clipboard.SetData(LabelObjectDataList.Format, list);
        }

        /// <summary>Pastes the copied objects (offset a little on a die-cut label) and selects them.</summary>
        private void ObjectEditor_PasteOverSelected()
        {
            // Anything other than the editor's object list under that format is ignored.
            LabelObjectDataList list = Clipboard.GetData(LabelObjectDataList.Format) as LabelObjectDataList;
            if (list == null || list.Count == 0)
                return;
            List<LabelObject> pasted = new List<LabelObject>();
            LabelEditAction.ExecuteLabelEditAction(CurrentLabel, _objEditorUndoStack, delegate
            {
                foreach (LabelObjectData data in list)
                {
                    LabelObject obj = data.LabelObject;
                    // Each pasted object gets a name not yet on the label. A copy of Text1 pasted
                    // beside Text1 becomes Text11, if that name is free.
                    obj.Name = GetUniqueObjectName(obj.Name);
                    // The +10, +10 offset keeps pasted copies off the originals on die-cut labels;
                    // continuous labels ignore the bounds and add a cell.
                    ObjectEditor_InsertObject(obj, Rect.Offset(data.Bounds, new Vector(10, 10)));
                    pasted.Add(obj);
                }
            });
            // The selection is rebuilt after the edit step and a preview refresh. Each pasted
            // object that has layout info is then selected at its container bounds, and any
            // without it stays unselected.
            ObjectEditor_DeselectAll();
            ObjectEditor_RefreshPreview(true);
            foreach (LabelObject obj in pasted)
            {
                LayoutInfo layoutInfo = CurrentLabel.GetLayoutInfo(obj);
                if (layoutInfo != null)
                    ObjectEditor_Select(obj, layoutInfo.ContainerBounds, false);
            }
            ObjectEditor_RefreshPreview(false);
        }

        private void ObjectEditor_DeleteSelected()
        {
            if (_selectedObjs.Count == 0)
                return;
            // Copied first, since the selection is cleared below while the deleted items still
            // need their edit frames removed.
            ObjInfo[] deleted = _selectedObjs.ToArray();
            LabelEditAction.ExecuteLabelEditAction(CurrentLabel, _objEditorUndoStack, delegate
            {
                foreach (ObjInfo o in deleted)
                    ObjectEditor_RemoveObject(o.LabelObject);
            });
            ObjectEditor_DeselectAll();
            foreach (ObjInfo o in deleted)
            {
                // Edit frames and object records leave the canvas and the all-objects list after
                // the label edit, outside the undo step.
                DesignCanvas.Children.Remove(o.EditFrame);
                _allLabelObjs.Remove(o);
            }
            ObjectEditor_RefreshPreview(false);
        }

        private void ObjectEditor_BringSelectedToFront()
        {
            // Z-order changes apply only to die-cut labels.
            DieCutLabel label = CurrentLabel.LabelTemplate as DieCutLabel;
            if (label == null || _selectedObjs.Count == 0)
                return;
            LabelEditAction.ExecuteLabelEditAction(CurrentLabel, _objEditorUndoStack, delegate
            {
                foreach (ObjInfo o in _selectedObjs)
                    label.SendToFront(o.LabelObject);
            });
            ObjectEditor_RefreshPreview(false);
        }

        private void ObjectEditor_SendSelectedToBack()
        {
            DieCutLabel label = CurrentLabel.LabelTemplate as DieCutLabel;
            if (label == null || _selectedObjs.Count == 0)
                return;
            LabelEditAction.ExecuteLabelEditAction(CurrentLabel, _objEditorUndoStack, delegate
            {
                // Reverse order keeps the selection's order. For selection A, B, C, sending C,
                // then B, then A to the back leaves A under B under C, the same order bring to
                // front gives.
                foreach (ObjInfo o in _selectedObjs.AsEnumerable().Reverse())
                    label.SendToBack(o.LabelObject);
            });
            ObjectEditor_RefreshPreview(false);
        }

        /// <summary>Right click on the design surface: edit/move menu over a text object in place, else the object menu.</summary>
        private void ObjectEditor_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (CurrentLabel.LabelTemplate == null)
                return;
            // The click point is stored in ptContextMenu, in the label's coordinates.
            ptContextMenu = Mouse.GetPosition(CurrentLabel);
            LayoutInfo layoutInfo = CurrentLabel.GetLayoutInfoAt(ptContextMenu);
            // The in-place edit menu shows only over a text-editable object when nothing is
            // selected; any selection gives the object menu.
            ContextMenu menu = layoutInfo != null && layoutInfo.LabelObject is IStyledTextInplaceEditable && _selectedObjs.Count == 0
                ? _inplaceEditModeCM : _objectEditModeCM;
            bool hasSelection = _selectedObjs.Count > 0;
            bool isDieCut = CurrentLabel.LabelTemplate is DieCutLabel;
            // Items are enabled from the current state each time the menu opens: z-order and
            // resize need a selection on a die-cut label, and align needs two or more selected
            // objects on one.
            _cmCut.IsEnabled = _cmCopy.IsEnabled = _cmDelete.IsEnabled = _cmDeselAll.IsEnabled = _cmObjProperties1.IsEnabled = hasSelection;
            _cmBringToFront.IsEnabled = _cmSendToBack.IsEnabled = _cmResizeObjs.IsEnabled = hasSelection && isDieCut;
            _cmAlignObjs.IsEnabled = _selectedObjs.Count > 1 && isDieCut;
            _cmPaste.IsEnabled = Clipboard.ContainsData(LabelObjectDataList.Format);
            _cmSelAll.IsEnabled = CurrentLabel.LabelTemplate.LabelObjects.Any();
            menu.PlacementTarget = CurrentLabel;
            menu.IsOpen = true;
            // Handled stops the default context menu from opening in addition to this one.
            e.Handled = true;
        }

        /// <summary>Another label is on the design surface: its edit frames go and a new undo history starts.</summary>
        private void ObjectEditor_UpdateTemplate(object sender, EventArgs e)
        {
            // Frames of all objects, selected or not, leave the canvas, and the object list ends
            // up empty.
            ObjectEditor_DeselectAll();
            foreach (ObjInfo o in _allLabelObjs)
                DesignCanvas.Children.Remove(o.EditFrame);
            _allLabelObjs.Clear();
        }

        /// <summary>After a label is opened: no selection, the editor toolbars follow, and (on request) a fresh undo history.</summary>
        private void ObjectEditor_OnNewLabel(bool clearUndo)
        {
            // The undo history is replaced only when clearUndo is true; otherwise earlier steps
            // stay on the stack.
            if (clearUndo)
                _objEditorUndoStack = new LabelEditUndoStack();
            // The position for the next added object resets to (10, 10).
            _ptAddObject = new Point(10, 10);
            ObjectEditor_UpdateTemplate(CurrentLabel, EventArgs.Empty);
            CurrentLabel.UpdateTemplateDimensions();
            if (ZoomToFitButton.IsChecked == true)
                ZoomToFit();
            ContinuousLabel continuousLabel = CurrentLabel.LabelTemplate as ContinuousLabel;
            // The length and tape width panels show only for continuous labels.
            ContinuousLabelLengthPanel.Visibility = TapeWidthPanel.Visibility = continuousLabel != null ? Visibility.Visible : Visibility.Collapsed;
            if (continuousLabel != null)
            {
                // The combo box index is the LabelLengthMode integer value, so its items must be
                // in enum order.
                ContinuousLabelLengthModeComboBox.SelectedIndex = (int)continuousLabel.ContinuousLabelMode;
                // The length box can be edited only in Fixed mode.
                LabelLengthTB.IsEnabled = continuousLabel.ContinuousLabelMode == LabelLengthMode.Fixed;
                UpdateLabelLengthTB(0.0);
            }
            ObjectEditor_UpdateMenuAndToolbarState();
        }

        /// <summary>Empty address objects of a new label get the default address text.</summary>
        private void ObjectEditor_InitAddressObjectText()
        {
            if (CurrentLabel.LabelTemplate == null)
                return;
            foreach (AddressObject addressObject in CurrentLabel.LabelTemplate.LabelObjects.OfType<AddressObject>())
            {
                if (string.IsNullOrEmpty(addressObject.TextData.Text))
                    addressObject.Data = new TextData(Strings.ObjectDefaultText_Address);
            }
            // The snapshot becomes a clone of the label with the default text, so
            // SaveLabelIfNeeded compares against the label as shown, not as loaded.
            _labelFileState = new LabelFileState(_labelFileState.CurrentFileName, _labelFileState.CurrentLayoutName, CurrentLabel.LabelTemplate.Clone());
            CurrentLabel.UpdatePreview();
        }

        /// <summary>Takes the length in the box (inches, or cm for metric units, as UpdateLabelLengthTB shows it) as the continuous label's length.</summary>
        private void ObjectEditor_UpdateLabelLength()
        {
            ContinuousLabel continuousLabel = CurrentLabel.LabelTemplate as ContinuousLabel;
            double value;
            // Trailing spaces, the inch mark and the letters c and m are stripped before parsing
            // with the current culture. Unparsable, zero or negative input is ignored.
            if (continuousLabel == null || !double.TryParse(LabelLengthTB.Text.TrimEnd(' ', '"', 'c', 'm'), System.Globalization.NumberStyles.Number, null, out value) || value <= 0)
                return;
            // Converted to 96 units per inch: 2 inches give 192, and 5 cm give 5 × 96 / 2.54 ≈
            // 189.0.
            double length = Settings.Default.MeasurementUnits == MeasureUnits.Metric ? value * 96 / 2.54 : value * 96;
            // Differences under 0.01 unit are ignored, so entering the value already shown adds no
            // undo step.
            if (Math.Abs(length - continuousLabel.ContinuousLabelLength) < 0.01)
                return;
            LabelEditAction.ExecuteLabelEditAction(CurrentLabel, _objEditorUndoStack, delegate
            {
                continuousLabel.ContinuousLabelLength = length;
            });
            ObjectEditor_RefreshPreview(false);
        }
        #endregion

        #region Insert objects
        /// <summary>
        /// Adds a new object of the type (tag of the insert menu items and DesignerObjects.xml) at
        /// the bounds, selects it, and for text objects starts editing it in place.
        /// </summary>
        private void ObjectEditor_AddLabelObject(string objType, Rect bounds, object objData)
        {
            // Nothing is added when no label is open.
            if (CurrentLabel.LabelTemplate == null)
                return;
            // Uses the user's default object font setting when one is set, else the built-in
            // default font.
            FontInfo font = Settings.Default.DefaultObjectFont != null ? Settings.Default.DefaultObjectFont.FontInfo : CALROREXDefaults.LabelObjectFont;
            // Names start from the type: the first Text object is Text, the next Text1.
            string name = GetUniqueObjectName(objType);
            LabelObject obj;
            switch (objType)
            {
                // A string objData replaces the default address text.
                case "Address": obj = new AddressObject(name, objData as string ?? Strings.ObjectDefaultText_Address, font); break;
                case "Text": obj = new TextObject(name, new StyledText(Strings.ObjectDefaultText_Text, new TextStyle(font, CALROREXDefaults.LabelObjectFontColor))); break;
                case "Barcode": obj = new BarcodeObject(name, BarcodeType.Code128Auto, "12345"); break;
                case "Counter": obj = new CounterObject(name); break;
                case "DateTime": obj = new DateTimeObject(name); break;
                case "Shape": obj = new ShapeObject(name, Colors.Transparent, Colors.Black, string.Empty, ShapeType.Rectangle); break;
                case "CircularText": obj = new CircularTextObject(name, Strings.ObjectDefaultText_CircularText, font); break;
                case "Image":
                case "Clipart":
                    // When no file name is passed in, an open dialog asks for one, and cancelling
                    // it adds nothing.
                    string fileName = objData as string;
                    if (fileName == null)
                    {
                        Option<string> selected = CalrorexDialogs.ShowOpenImageDialog(this);
                        if (!selected.HasValue)
                            return;
                        fileName = selected.Value;
                    }
                    obj = new ImageObject(name, fileName);
                    break;
                default:
                    // Unknown types are traced as warnings and add nothing.
                    Trace.TraceWarning("ObjectEditor_AddLabelObject(): unknown object type '{0}'", objType);
                    return;
            }
            LabelEditAction.ExecuteLabelEditAction(CurrentLabel, _objEditorUndoStack, delegate
            {
                ObjectEditor_InsertObject(obj, bounds);
            });
            // The preview is refreshed after the insert so the object has layout info. Only then
            // is it selected, and a text-editable object goes straight into in-place editing.
            ObjectEditor_DeselectAll();
            ObjectEditor_RefreshPreview(true);
            LayoutInfo layoutInfo = CurrentLabel.GetLayoutInfo(obj);
            if (layoutInfo == null)
                return;
            ObjectEditor_Select(obj, layoutInfo.ContainerBounds, true);
            if (obj is IStyledTextInplaceEditable)
                InplaceEditor_Edit(layoutInfo);
        }

        /// <summary>Die-cut labels take the object at its bounds; continuous labels add a cell for it.</summary>
        private void ObjectEditor_InsertObject(LabelObject obj, Rect bounds)
        {
            DieCutLabel dieCut = CurrentLabel.LabelTemplate as DieCutLabel;
            ContinuousLabel continuous = CurrentLabel.LabelTemplate as ContinuousLabel;
            // On a continuous label the object goes into a new auto-length horizontal cell
            // appended to the root cell, and the bounds are ignored. Without a root cell, or for
            // any other label kind, nothing is added.
            if (dieCut != null)
                dieCut.Add(obj, bounds);
            else if (continuous != null && continuous.RootCell != null)
                continuous.RootCell.Subcells.Add(new CellLayoutManager.Cell(CellLayoutManager.Orientation.Horizontal, CellLayoutManager.LengthMode.Auto, 0, obj));
        }

        private void ObjectEditor_RemoveObject(LabelObject obj)
        {
            DieCutLabel dieCut = CurrentLabel.LabelTemplate as DieCutLabel;
            ContinuousLabel continuous = CurrentLabel.LabelTemplate as ContinuousLabel;
            if (dieCut != null)
                dieCut.Remove(obj);
            else if (continuous != null && continuous.RootCell != null)
                RemoveCellOf(continuous.RootCell, obj);
        }

        /// <summary>
        /// Depth-first search that removes the first cell holding the object from its parent and
        /// returns true. It iterates a copy of the subcells so the removal does not break the
        /// enumeration, and returns false when no cell holds the object.
        /// </summary>
        private static bool RemoveCellOf(CellLayoutManager.Cell cell, LabelObject obj)
        {
            foreach (CellLayoutManager.Cell sub in cell.Subcells.ToArray())
            {
                if (sub.LabelObject == obj)
                {
                    cell.Subcells.Remove(sub);
                    return true;
                }
                if (RemoveCellOf(sub, obj))
                    return true;
            }
            return false;
        }

        private string GetUniqueObjectName(string baseName)
        {
            // Appends 1, 2 and so on to the base name until it is unused: with Text and Text1 on
            // the label, Text gives Text2.
            HashSet<string> names = new HashSet<string>(CurrentLabel.LabelTemplate.LabelObjects.Select(o => o.Name));
            string name = baseName;
            for (int i = 1; names.Contains(name); i++)
                name = baseName + i;
            return name;
        }

        /// <summary>Tooltip of an object's edit frame: its name.</summary>
        private object GetObjectTooltip(LabelObject labelObject)
        {
            return labelObject == null ? null : labelObject.Name;
        }

        private void ObjectEditor_Insert_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            // Insert items follow whether a label is open; the symbol item is enabled only while
            // text is edited in place.
            bool hasLabel = CurrentLabel.LabelTemplate != null;
            foreach (object item in InsertMenuItem.Items)
            {
                MenuItem mi = item as MenuItem;
                if (mi != null && mi != InsertSymbolMenuItem)
                    mi.IsEnabled = hasLabel;
            }
            InsertSymbolMenuItem.IsEnabled = IsInplaceEditing;
        }

        /// <summary>The objects of the Insert tab (DesignerObjects.xml).</summary>
        private void LoadDesignerLabelObjects()
        {
            // Called from the tab handler only while the items source is still null.
            LabelObjectsItemsControl.ItemsSource = DesignerObjects.Default.Objects;
        }

        /// <summary>Drop of an Insert tab object or of image files on the label.</summary>
        private void DesignCanvas_Drop(object sender, DragEventArgs e)
        {
            if (CurrentLabel.LabelTemplate == null)
                return;
            // The drop point becomes the position for the next added object.
            _ptAddObject = e.GetPosition(CurrentLabel);
            DesignerObject designerObject = e.Data.GetData(typeof(DesignerObject)) as DesignerObject;
            // Insert tab objects come in at 192 by 48, which is 2 by 0.5 inches at 96 per inch.
            // Each dropped file becomes its own 96 by 96 image object.
            if (designerObject != null)
                ObjectEditor_AddLabelObject(designerObject.Tag, new Size(192, 48), null);
            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
                foreach (string file in (string[])e.Data.GetData(DataFormats.FileDrop))
                    ObjectEditor_AddLabelObject("Image", new Size(96, 96), file);
            e.Handled = true;
        }

        /// <summary>Dragging an Insert tab object or a clip art file starts the drop that DesignCanvas_Drop takes.</summary>
        private void InsertTabItems_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            FrameworkElement source = e.OriginalSource as FrameworkElement;
            // Drags start only while the left button is down over an element.
            if (e.LeftButton != MouseButtonState.Pressed || source == null)
                return;
            ClipartInfoViewModel art = source.DataContext as ClipartInfoViewModel;
            // An Insert object carries the DesignerObject itself. Clip art carries its file as a
            // file drop, so the drop handler treats it as an image file.
            if (source.DataContext is DesignerObject)
                DragDrop.DoDragDrop(source, new DataObject(typeof(DesignerObject), source.DataContext), DragDropEffects.Copy);
            else if (art != null && !string.IsNullOrEmpty(art.FileName))
                DragDrop.DoDragDrop(source, new DataObject(DataFormats.FileDrop, new[] { art.FileName }), DragDropEffects.Copy);
        }

        /// <summary>The font list of the text toolbar.</summary>
        private void SetupFontFamilyComboBoxBindings()
        {
            // Loaded once; later calls keep the existing list.
            if (FontFamilyComboBox.ItemsSource == null)
                FontFamilyComboBox.ItemsSource = AppFonts.LoadSystemFonts().ToList();
        }

        /// <summary>Only digits and a decimal point can be typed as a font size.</summary>
        private void FontSizeComboBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Input is blocked if any typed character is not a digit, point or comma; the comma is
            // allowed for cultures that use it as a decimal separator.
            e.Handled = e.Text.Any(c => !char.IsDigit(c) && c != '.' && c != ',');
        }
        #endregion

        #region Tabs, label types, view
        /// <summary>Frames are active on the Insert tab; the Insert tab loads its objects and clip art on first show; the address book tab pastes the selected address.</summary>
        private void ContentTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes bubbling up from nested selectors are ignored.
            if (e.Source != ContentTabControl)
                return;
            // Edit frames are active only while the Insert tab is selected.
            foreach (ObjInfo o in _allLabelObjs)
                o.EditFrame.IsActive = InsertElementsTab.IsSelected;
            if (InsertElementsTab.IsSelected && LabelObjectsItemsControl.ItemsSource == null)
                LoadDesignerLabelObjects();
            if (InsertElementsTab.IsSelected && _clipartViewModel == null)
                UpdateClipartGroupping();
            // Every switch to the address book tab pastes into the current label.
            if (ContentTabControl.SelectedItem == AddressBookTab && CurrentLabel.LabelTemplate != null)
                CurrentLabel.PasteFromAddressBook();
        }

        /// <summary>Fills the label type lists and opens the labels tab last shown.</summary>
        private void TabControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateLabelCategoriesOnCultureChanged();
            if (LabelTypeCategoryCmb.SelectedIndex < 0 && LabelTypeCategoryCmb.Items.Count > 0)
                LabelTypeCategoryCmb.SelectedIndex = 0;
            // If several tabs match the saved tag, the last one wins; if none matches, the
            // selection stays as it is.
            foreach (object item in LabelsTabControl.Items)
            {
                TabItem tab = item as TabItem;
                if (tab != null && tab.Tag != null && tab.Tag.ToString() == Settings.Default.LabelsTabActiveTab)
                    LabelsTabControl.SelectedItem = tab;
            }
        }

        private void UpdateLabelCategoriesOnCultureChanged()
        {
            object selected = LabelTypeCategoryCmb.SelectedItem;
            // Setting ItemsSource to null and back rebinds the list so culture-dependent names
            // show again, and then the earlier selection is restored.
            LabelTypeCategoryCmb.ItemsSource = null;
            LabelTypeCategoryCmb.ItemsSource = _labelTypes.Categories;
            LabelTypeCategoryCmb.DisplayMemberPath = "Name";
            LabelTypeCategoryCmb.SelectedItem = selected;
        }

        /// <summary>The label type list shows the types of the chosen category.</summary>
        private void LabelTypeCategoryCmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LabelCategoryInfo category = LabelTypeCategoryCmb.SelectedItem as LabelCategoryInfo;
            // With no category selected, all types show.
            LabelTypesListBox.ItemsSource = category == null ? _labelTypes.Types
                : _labelTypes.Types.Where(t => t.LabelInfo.Categories.Contains(category.CategoryId)).ToList();
        }

        /// <summary>A click on a label type starts a new label of that type.</summary>
        private void LabelTypesListBox_MouseClick(object sender, MouseButtonEventArgs e)
        {
            LabelType labelType = LabelTypesListBox.SelectedItem as LabelType;
            // The CanExecute check keeps the click from starting a label when no label or layout
            // manager is ready.
            if (labelType != null && NewLabelCommand.CanExecute(labelType, this))
                NewLabelCommand.Execute(labelType, this);
        }

        /// <summary>Shows the part numbers of the current label type.</summary>
        private void LabelTypeInfoBtn_Click(object sender, RoutedEventArgs e)
        {
            // Nothing shows when no label is open or its type is not in the list.
            LabelType labelType = CurrentLabel.LabelTemplate == null ? null : _labelTypes.LabelTypeById(CurrentLabel.LabelTemplate.Info.Id);
            if (labelType == null)
                return;
            LabelVariationsListView.ItemsSource = labelType.LabelInfo.Variations;
            LabelTypeInfoPopup.IsOpen = true;
        }

        private void LayoutMenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            LayoutLabelOrientationMenuItem_Click(sender, e);
            UpdateUiBorderStyles();
            bool isDieCut = CurrentLabel.LabelTemplate is DieCutLabel;
            // Z-order items need a selection on a die-cut label; the border type item needs a
            // continuous label.
            BringToFrontMI.IsEnabled = SendToBackMI.IsEnabled = isDieCut && _selectedObjs.Count > 0;
            miBorderType.IsEnabled = CurrentLabel.LabelTemplate is ContinuousLabel;
        }

        /// <summary>Zoom menu: 100% (zoom to fit off).</summary>
        private void EditZoomMenuItem_Click(object sender, RoutedEventArgs e)
        {
            ZoomToFitButton.IsChecked = false;
            // A value of 1.0 means 100%.
            DesignZoomSlider.Value = 1.0;
        }

        /// <summary>Zoom to fit menu: as the zoom to fit button.</summary>
        private void EditZoomToFitMenuItem_Click(object sender, RoutedEventArgs e)
        {
            ZoomToFitButton.IsChecked = true;
            ZoomToFit();
        }
        #endregion

        #region Clip art
        private void UpdateClipartGroupping()
        {
            // Reads the clip-art list from the same settings file that SaveClipart writes.
            _clipartViewModel = new ClipartViewModel(LM500TS.Models.TSSelectClipArtModel.ClipartSettingsFile);
            ClipartControl.DataContext = _clipartViewModel;
            ClipartItemsControl.ItemsSource = _clipartViewModel.Arts;
        }

        private ClipartViewModel ClipartModel
        {
            get
            {
                if (_clipartViewModel == null)
                    UpdateClipartGroupping();
                return _clipartViewModel;
            }
        }

        private void ClipartAddButton_Click(object sender, RoutedEventArgs e)
        {
            Option<string> fileName = CalrorexDialogs.ShowOpenImageDialog(this);
            if (fileName.HasValue)
            {
                // The new entry is selected, and the whole list is saved at once.
                ClipartItemsControl.SelectedItem = ClipartModel.Add(fileName.Value);
                SaveClipart();
            }
        }

        private void ClipartDeleteButton_Click(object sender, RoutedEventArgs e)
        {
            ClipartInfoViewModel art = ClipartItemsControl.SelectedItem as ClipartInfoViewModel;
            if (art != null)
            {
                ClipartModel.Delete(art);
                SaveClipart();
            }
        }

        /// <summary>The clip-art list is written to the file the panel reads at start (as the 500TS clip-art page saves it).</summary>
        private void SaveClipart()
        {
            // FileMode.Create truncates any existing file, so after each save the file holds just
            // the current list.
            using (FileStream stream = new FileStream(LM500TS.Models.TSSelectClipArtModel.ClipartSettingsFile, FileMode.Create, FileAccess.Write))
                ClipartModel.ClipartManager.Save(stream);
        }

        private void ClipartShowAllButton_Click(object sender, RoutedEventArgs e)
        {
            ClipartModel.ExpandAll();
        }

        private void ClipartHideAllButton_Click(object sender, RoutedEventArgs e)
        {
            ClipartModel.HideAll();
        }
        #endregion

        #region Smart paste, screen grab
        private void SmartPasteFromClipboardCmdBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs a label with at least one paste target and text on the clipboard.
            e.CanExecute = CurrentLabel.LabelTemplate != null && LabelTemplateUtils.GetPasteTargets(CurrentLabel.LabelTemplate).Any() && Clipboard.ContainsText();
        }

        private void SmartPasteFromFileCmdBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs a label with at least one paste target.
            e.CanExecute = CurrentLabel.LabelTemplate != null && LabelTemplateUtils.GetPasteTargets(CurrentLabel.LabelTemplate).Any();
        }

        private void SmartPasteFromClipboardCmdBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SmartPaste.SmartPaste smartPaste = new SmartPaste.SmartPaste();
            // Prints only when the reader found at least one label text.
            if (smartPaste.ReadFromClipboard() > 0)
                PrintSmartPasteLabels(smartPaste);
        }

        private void SmartPasteFromFileCmdBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = Properties.Resources.SmartPasteFileFilter;
            dialog.CheckFileExists = true;
            if (dialog.ShowDialog(this) != true)
                return;
            SmartPaste.SmartPaste smartPaste = new SmartPaste.SmartPaste();
            if (smartPaste.ReadFromFile(dialog.FileName) > 0)
                PrintSmartPasteLabels(smartPaste);
        }

        /// <summary>One label per text found (addresses split by the smart paste parser), printed on the current printer.</summary>
        private void PrintSmartPasteLabels(SmartPaste.SmartPaste smartPaste)
        {
            List<string> texts = new List<string>();
            // The texts are kept in the parser's order, one per label.
            for (long i = 0; i < smartPaste.GetLabelCount(); i++)
                texts.Add(smartPaste.GetLabel(i));
            // Prints at least one copy per label, even when the setting is zero or negative.
            LabelTemplateUtils.PrintLabelUI(CurrentLabel.LabelTemplate, Printers.CurrentPrinter,
                LabelTemplateUtils.GetTextSetForPasting(CurrentLabel.LabelTemplate, texts), Math.Max(1, Settings.Default.DefaultPrintCopies),
                FlowDirection, false, null);
        }

        private void ScreenGrabCommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs an open label and a picture on the clipboard.
            e.CanExecute = CurrentLabel.LabelTemplate != null && Clipboard.ContainsImage();
        }

        /// <summary>Puts the picture on the clipboard (a screen grab) on the label as an image object.</summary>
        private void ScreenGrabCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            BitmapSource image = Clipboard.GetImage();
            // Null when the clipboard no longer holds a picture by the time the command runs.
            if (image == null)
                return;
            // The picture is written as PNG to a temp file, since image objects are made from a
            // file name; the name carries the current time from year down to seconds.
            string fileName = Path.Combine(Path.GetTempPath(), string.Format("ScreenGrab{0:yyyyMMddHHmmss}.png", DateTime.Now));
            using (FileStream stream = new FileStream(fileName, FileMode.Create))
            {
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(image));
                encoder.Save(stream);
            }
            // The starting size comes from GetInitialImageSize, with 96 by 96 as its second
            // argument.
            ObjectEditor_AddLabelObject("Image", GetInitialImageSize(image, new Size(96, 96)), fileName);
        }
        #endregion
    }
}
