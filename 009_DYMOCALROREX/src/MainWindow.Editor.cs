using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX
{
    /// <summary>
    /// State of the object editor that the MainWindow slices share: the objects on the label with
    /// their edit frames, the selection, the in-place editor and its toolbar, the context menus and
    /// command bindings built in InitObjectEditor.
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>A label object on the design surface with its bounds and edit frame.</summary>
        private class ObjInfo
        {
            public ObjInfo(LabelObject labelObject, Rect bounds, ObjectEditFrame editFrame)
            {
                LabelObject = labelObject;
                Bounds = bounds;
                EditFrame = editFrame;
            }

            public LabelObject LabelObject { get; private set; }
            public Rect Bounds { get; set; }
            public ObjectEditFrame EditFrame { get; private set; }
        }

        private List<ObjInfo> _allLabelObjs = new List<ObjInfo>();
        private List<ObjInfo> _selectedObjs = new List<ObjInfo>();
        private int _zOrderIndex;
        private Point _ptAddObject;
        private Point ptContextMenu;

        private LabelObject _currentEditObj;
        private LabelObject _currentEditObjClone;
        private DymoRichTextBox _inplaceEditor;
        private InplaceEditAction _inplaceEditAction;
        private bool _isInplaceEditorContentModified;
        private bool _restoreAddrTextIfBlank;
        private SymbolForm _symbolForm;

        private bool _isUpdateTextToolbar;
        private bool _isFontSizeComboBoxKeyDown;
        private bool _isInsideFontsComboBox_SelectionChanged;
        private TextFitMode _currentFitMode;
        private bool _isMixedFitMode;

        /// <summary>
        /// Draws the label again. While a frame is dragged the frames follow the mouse; otherwise
        /// the frames of the selected objects are put on the objects' new bounds.
        /// </summary>
        private void ObjectEditor_RefreshPreview(bool isDragging)
        {
            CurrentLabel.UpdatePreview();
            if (isDragging)
                return;
            foreach (ObjInfo oi in _selectedObjs.ToArray())
            {
                LayoutInfo layoutInfo = CurrentLabel.GetLayoutInfo(oi.LabelObject);
                if (layoutInfo != null)
                    ObjectEditor_Select(oi.LabelObject, layoutInfo.ContainerBounds, false);
            }
        }

        public static readonly DependencyProperty BorderStylesProperty =
            DependencyProperty.Register("BorderStyles", typeof(BorderStyleCollection), typeof(MainWindow));

        /// <summary>Renews the border lists of the menus from the border of the current label.</summary>
        private void UpdateUiBorderStyles()
        {
            ContinuousLabel label = CurrentLabel.LabelTemplate as ContinuousLabel;
            CellLayoutManager.Cell rootCell = label == null ? null : label.RootCell;
            BorderStyles = rootCell == null
                ? new BorderStyleCollection(BorderUIStyle.None, 0)
                : new BorderStyleCollection(ConvertRuntimeDashStyle(rootCell.BorderStyle, rootCell.BorderWidth), rootCell.BorderWidth);
        }

        private LabelEditUndoStack _objEditorUndoStack = new LabelEditUndoStack();

        private void ObjectEditor_UndoCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _objEditorUndoStack.CanUndo;
        }

        private void ObjectEditor_UndoCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            _objEditorUndoStack.Undo();
        }

        private void ObjectEditor_RedoCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _objEditorUndoStack.CanRedo;
        }

        private void ObjectEditor_RedoCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            _objEditorUndoStack.Redo();
        }

        private ContextMenu _objectEditModeCM;
        private ContextMenu _inplaceEditModeCM;
        private MenuItem _cmCut, _cmCopy, _cmPaste, _cmDelete, _cmBringToFront, _cmSendToBack, _cmSelAll, _cmDeselAll,
            _cmObjProperties1, _cmObjProperties2, _cmInplaceEditMode, _cmObjectEditMode, _cmAlignObjs, _cmResizeObjs,
            _cmSaveToAddrBook, _cmInsertDefaultReturnAddress;

        private CommandBinding _objEditorCutCmdBnd, _objEditorCopyCmdBnd, _objEditorPasteCmdBnd, _objEditorSelAllCmdBnd,
            _objEditorDeleteCmdBnd, _objEditorPropertiesCmdBnd, _objEditorInplaceEditCmdBnd, _objEditorUndoCmdBnd,
            _objEditorRedoCmdBnd, _objEditorAlignObjsCmdBnd, _objEditorResizeObjsCmdBnd, _objEditorRotateCmdBnd;
    }
}
