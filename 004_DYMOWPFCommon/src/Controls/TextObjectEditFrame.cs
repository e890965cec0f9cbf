/*
 * Opens an in-place text editor on the label's editor canvas when the frame is clicked, and keeps
 * a formatting model filled from the selected text objects. One static field holds the single open
 * editor for every frame, so opening it on one object first closes any editor open on another.
 * Each opening calls UndoBeginInvoke with "From_Overflow", and ClearOverFlowMap calls
 * UndoEndInvoke with the same name. Everything typed between the two therefore forms one undo
 * step. Copy, cut and paste reach the editor only while this frame owns it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.Controls.FormattingBarControls;
using DYMO.WPFCommon.Controls.FormattingBarControls.Views;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.WPFCommon.HelperClasses;
using Thickness = System.Windows.Thickness;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>
    /// Edit frame of a text object. A click opens the text formatting bar and the in-place
    /// editor (an OverFlowMapEditBox on the editor canvas); only one editor is open at a time,
    /// and its edits are one undo step from opening to closing.
    /// </summary>
    public class TextObjectEditFrame : ObjectEditFrame<TextObject>
    {
        /// <summary>
        /// Shared by all instances. A frame treats it as its own only when the editor's
        /// CurrentTextObject is this frame's object.
        /// </summary>
        internal static OverFlowMapEditBox _overflowEditorBox;

        private readonly TextFormattingModel _formattingModel;

        public TextObjectEditFrame(TextObject obj, Rect bounds)
            : base(obj, bounds)
        {
            _formattingModel = new TextFormattingModel();
            _formattingModel.OnTextFormatChanged += FormattingModel_OnTextFormatChanged;
        }

        public TextFormattingModel FormattingModel
        {
            get { return _formattingModel; }
        }

        public bool IsOverFlowTextEditorOpened
        {
            // False when no editor is open and also when the open editor belongs to another
            // frame's object.
            get { return _overflowEditorBox != null && _overflowEditorBox.CurrentTextObject == LabelObject; }
        }

        public override Control GetFormattingControl()
        {
            // Refreshed first so the new bar is bound to a model that holds the current selection.
            RefreshFormattingData();
            return new TextFormattingBar { Name = "EditTextBar", Margin = new Thickness(5), textFormattingModel = _formattingModel };
        }

        public override void RefreshFormattingControl(Control content)
        {
            if (content is TextFormattingBar)
            {
                RefreshFormattingData();
                ((TextFormattingBar)content).textFormattingModel = _formattingModel;
            }
        }

        public override void HandleFrameClick(Point clickpoint)
        {
            base.HandleFrameClick(clickpoint);
            // The base click handling runs before the editor opens.
            OpenTextEditor(clickpoint);
        }

        public override void ClearTextEditor()
        {
            ClearOverFlowMap(true);
        }

        /// <summary>
        /// Closes this frame's editor; with updateObject the edited text is written back to the
        /// object first.
        /// </summary>
        public void ClearOverFlowMap(bool updateObject)
        {
            // Only the owning frame closes the editor; a call on any other frame returns without
            // changing anything.
            if (!IsOverFlowTextEditorOpened)
                return;
            OverFlowMapEditBox editor = _overflowEditorBox;
            // The static field is cleared before the document is cleared. From here on
            // IsOverFlowTextEditorOpened is false for every frame, even while ClearDocument runs.
            _overflowEditorBox = null;
            if (updateObject)
                editor.ClearDocument();
            else
                editor.ClearDocumentWithoutUpdate();
            // The editor is taken off its parent only when that parent is a Panel.
            Panel canvas = editor.Parent as Panel;
            if (canvas != null)
                canvas.Children.Remove(editor);
            LabelEditFrame lef = LabelEditFrameMediator.Instance.LabelEditFrame;
            // Ends the undo frame that OpenTextEditor began, so the edits become one step.
            if (lef != null)
                lef.UndoEndInvoke("From_Overflow");
            UpdateWatermark(true);
        }

        public void CopyHandler()
        {
            // Copy goes to the editor only while this frame owns it; otherwise the call does
            // nothing.
            if (IsOverFlowTextEditorOpened)
                _overflowEditorBox.CutCopyPasteCommand.Execute("Copy");
        }

        public void CutHandler()
        {
            if (IsOverFlowTextEditorOpened)
                _overflowEditorBox.CutCopyPasteCommand.Execute("Cut");
        }

        public void PasteHandler(LabelContentDataList clipboardContentData)
        {
            // Paste needs an open editor and non-null clipboard data; if either is missing,
            // nothing happens.
            if (IsOverFlowTextEditorOpened && clipboardContentData != null)
                _overflowEditorBox.UpdateTextObjectWithCopiedData(clipboardContentData);
        }

        private void OpenTextEditor(Point clickpoint)
        {
            LabelEditFrame lef = LabelEditFrameMediator.Instance.LabelEditFrame;
            // The method returns when there is no label edit frame. It also returns when this
            // object's editor is already open, so a second click does not begin another undo
            // frame.
            if (lef == null || IsOverFlowTextEditorOpened)
                return;
            // An editor left open on another object is closed before a new one is made, so only
            // one editor is open at a time.
            if (_overflowEditorBox != null)
                LabelEditFrameMediator.Instance.CloseAllOverflows();
            // The undo frame begins before the editor exists, so the step also holds the state
            // from before the first keystroke.
            lef.UndoBeginInvoke("From_Overflow");
            bool isContinuous = lef.CurrentLabel is ContinuousLabel;
            DieCutLabel dieCut = lef.CurrentLabel as DieCutLabel;
            bool isLinked = dieCut != null && dieCut.FindObjectsLinkedTo(LabelObject.Name).Any();
            // The editor's colour is the model's fColor when it is set, and the object's
            // foreground colour otherwise. The click point is passed for both point arguments.
            OverFlowMapEditBox editor = new OverFlowMapEditBox(LabelObject, _formattingModel.textStyle, _formattingModel.fColor ?? LabelObject.ForegroundColor, ObjectBounds, clickpoint, clickpoint, false, isContinuous, isLinked);
            editor.OverFlowDataRow = lef.CurrentDataRow;
            editor.CurrentDataMaplist = lef.CurrentDataMaplist;
            editor.ConsistentFormat = lef.ConsistentFormat;
            editor.textFormattingModel = _formattingModel;
            lef.EditorCanvas.Children.Add(editor);
            // Stored only after the editor is on the canvas. From here IsOverFlowTextEditorOpened
            // is true for this frame.
            _overflowEditorBox = editor;
            UpdateWatermarkVisibility(true);
            editor.Focus();
        }

        private void RefreshFormattingData()
        {
            // The mediator's frame is used first, then the nearest LabelEditFrame above this
            // frame. When neither exists, SetObjects gets null in place of a selection.
            LabelEditFrame frame = LabelEditFrameMediator.Instance.LabelEditFrame ?? VisualTreeHelpers.FindVisualParent<LabelEditFrame>(this);
            // The selection is a deferred LINQ query. It is read only when SetObjects enumerates
            // it, and it yields the selected frames whose object is a TextObject.
            _formattingModel.SetObjects(LabelObject, frame == null
                ? null
                : from o in frame.editobjectFramlist.ObjectEditFramList
                  where o.IsSelected && o.LabelObject is TextObject
                  select o.LabelObject);
        }

        /// <summary>A change made on the bar shows at once in the frame's picture of the object.</summary>
        private void FormattingModel_OnTextFormatChanged(object sender, OnTextFormattingModelChanged e)
        {
            // While the editor is open, a format change does not redraw the frame's picture.
            if (!IsOverFlowTextEditorOpened)
                UpdateWatermark(true);
        }
    }
}
