using System;
using System.Collections.Generic;
using DYMO.WPFCommon;
using Label = DYMO.CALROREX.Runtime.Label;

namespace DYMO.CALROREX
{
    /// <summary>
    /// One undoable change of the label in the designer: copies of the label before (SaveUndo)
    /// and after (SaveRedo) the change; undo and redo put a copy back on the design surface.
    /// </summary>
    public class LabelEditAction
    {
        protected readonly PreviewLabelTemplateElement _currentLabel;
        private Label _undoLabel;
        private Label _redoLabel;

        public LabelEditAction(PreviewLabelTemplateElement currentLabel, string name)
        {
            _currentLabel = currentLabel;
            Name = name;
        }

        public string Name { get; private set; }

        public void SaveUndo(Label label)
        {
            _undoLabel = label.Clone();
        }

        public void SaveRedo(Label label)
        {
            _redoLabel = label.Clone();
        }

        public virtual void Undo()
        {
            _currentLabel.LabelTemplate = _undoLabel.Clone();
        }

        public virtual void Redo()
        {
            _currentLabel.LabelTemplate = _redoLabel.Clone();
        }

        /// <summary>Runs the edit between the two snapshots and adds it to the undo stack.</summary>
        public static void ExecuteLabelEditAction(PreviewLabelTemplateElement currentLabel, LabelEditUndoStack undoStack, Action edit)
        {
            LabelEditAction action = new LabelEditAction(currentLabel, "");
            action.SaveUndo(currentLabel.LabelTemplate);
            edit();
            action.SaveRedo(currentLabel.LabelTemplate);
            undoStack.AddAction(action);
        }
    }

    /// <summary>An in-place text edit: the label and the address text kept beside it.</summary>
    public class InplaceEditAction : LabelEditAction
    {
        private string _undoAddressBuffer;
        private string _redoAddressBuffer;

        public InplaceEditAction(PreviewLabelTemplateElement currentLabel, string name)
            : base(currentLabel, name)
        {
        }

        public void SaveUndo(Label label, string addressBuffer)
        {
            SaveUndo(label);
            _undoAddressBuffer = addressBuffer;
        }

        public void SaveRedo(Label label, string addressBuffer)
        {
            SaveRedo(label);
            _redoAddressBuffer = addressBuffer;
        }

        public override void Undo()
        {
            _currentLabel.GlobalAddressBuffer = _undoAddressBuffer;
            base.Undo();
        }

        public override void Redo()
        {
            _currentLabel.GlobalAddressBuffer = _redoAddressBuffer;
            base.Redo();
        }
    }

    /// <summary>The designer's undo and redo lists; a new edit clears the redo list.</summary>
    public class LabelEditUndoStack
    {
        private readonly Stack<LabelEditAction> _undo = new Stack<LabelEditAction>();
        private readonly Stack<LabelEditAction> _redo = new Stack<LabelEditAction>();

        public void AddAction(LabelEditAction action)
        {
            _undo.Push(action);
            _redo.Clear();
        }

        public bool CanUndo { get { return _undo.Count > 0; } }
        public bool CanRedo { get { return _redo.Count > 0; } }

        public void Undo()
        {
            LabelEditAction action = _undo.Pop();
            action.Undo();
            _redo.Push(action);
        }

        public void Redo()
        {
            LabelEditAction action = _redo.Pop();
            action.Redo();
            _undo.Push(action);
        }
    }
}
