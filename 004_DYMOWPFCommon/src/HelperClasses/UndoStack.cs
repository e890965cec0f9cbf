using System.Collections.Generic;

namespace DYMO.WPFCommon.HelperClasses
{
	/// <summary>
	/// Undo and redo steps of the label editor. An edit is framed by Begin and End, each given a
	/// copy of the state; frames may nest (a formatting change inside an open serialization
	/// window), and only the outermost pair makes one step, from its first to its last state.
	/// </summary>
	public class UndoStack<T> where T : class
	{
		private readonly Stack<KeyValuePair<T, T>> _undo = new Stack<KeyValuePair<T, T>>();
		private readonly Stack<KeyValuePair<T, T>> _redo = new Stack<KeyValuePair<T, T>>();
		private int _depth;
		private T _before;

		public bool CanUndo
		{
			get { return _undo.Count > 0 && _depth == 0; }
		}

		public bool CanRedo
		{
			get { return _redo.Count > 0 && _depth == 0; }
		}

		public void Begin(string name, T state)
		{
			if (_depth++ == 0)
				_before = state;
		}

		/// <summary>
		/// Returns true when this End closed the outermost frame and a step was stored. An End
		/// without a Begin is ignored.
		/// </summary>
		public bool End(string name, T state)
		{
			if (_depth == 0 || --_depth > 0)
				return false;
			_undo.Push(new KeyValuePair<T, T>(_before, state));
			_redo.Clear();
			_before = null;
			return true;
		}

		/// <summary>The state before the last step, or null when there is nothing to undo.</summary>
		public T Undo()
		{
			if (!CanUndo)
				return null;
			KeyValuePair<T, T> step = _undo.Pop();
			_redo.Push(step);
			return step.Key;
		}

		/// <summary>The state after the last undone step, or null when there is nothing to redo.</summary>
		public T Redo()
		{
			if (!CanRedo)
				return null;
			KeyValuePair<T, T> step = _redo.Pop();
			_undo.Push(step);
			return step.Value;
		}
	}
}
