/*
 * Two ICommand implementations that run delegates. Both attach CanExecuteChanged handlers to
 * CommandManager.RequerySuggested, so WPF re-queries CanExecute when its command manager suggests
 * it; neither class has a method of its own to raise the event. The generic form passes the
 * command parameter to both delegates cast to T.
 */
using System;
using System.Windows.Input;

namespace DYMO.WPFCommon.MVVM
{
    /// <summary>
    /// Command that runs a parameterless delegate; re-queried with the WPF command manager.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public DelegateCommand(Action execute) : this(execute, null) { }

        public DelegateCommand(Action execute, Func<bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// With no canExecute delegate the command can always run.
        /// </summary>
        public bool CanExecute(object parameter) { return _canExecute == null || _canExecute(); }

        public void Execute(object parameter) { _execute(); }
    }

    /// <summary>
    /// Command that runs a delegate taking the command parameter as T.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public DelegateCommand(Action<T> execute) : this(execute, null) { }

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// The parameter is cast to T. A value of another type throws, and so does null when T is a
        /// non-nullable value type.
        /// </summary>
        public bool CanExecute(object parameter) { return _canExecute == null || _canExecute((T)parameter); }

        public void Execute(object parameter) { _execute((T)parameter); }
    }
}
