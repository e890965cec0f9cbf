/*
 * Adapts delegates to ICommand; an optional predicate gates execution, and owners call
 * RaiseCanExecuteChanged when its inputs change so bound controls requery.
 */
using System;
using System.Windows.Input;

namespace DYMO.CrossPlatform.Common.MVVM
{
	public class ActionCommand : ICommand
	{
		/// <summary>
		/// When null, every parameter counts as executable.
		/// </summary>
		readonly Func<object, bool> _canExecute;
		readonly Action<object, object> _action2;
		readonly Action<object> _action;

		public ActionCommand(Action<object> action)
			: this((Func<object, bool>)null, action)
		{
		}

		public ActionCommand(Func<object, bool> canExecute, Action<object> action)
		{
			_canExecute = canExecute;
			_action = action;
		}

		/// <summary>
		/// This constructor leaves _action null, so ICommand.Execute(object) does nothing and only
		/// the two-argument Execute runs the delegate.
		/// </summary>
		public ActionCommand(Func<object, bool> canExecute, Action<object, object> action2)
		{
			_canExecute = canExecute;
			_action2 = action2;
		}

		public event EventHandler CanExecuteChanged;

		public bool CanExecute(object parameter)
		{
			return _canExecute == null || _canExecute(parameter);
		}

		public void Execute(object parameter)
		{
			if (CanExecute(parameter) && _action != null)
				_action(parameter);
		}

		/// <summary>
		/// Only the first argument reaches the predicate.
		/// </summary>
		public void Execute(object parameter, object parameterEx)
		{
			if (CanExecute(parameter) && _action2 != null)
				_action2(parameter, parameterEx);
		}


		public void RaiseCanExecuteChanged()
		{
			var handler = CanExecuteChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}
	}
}
