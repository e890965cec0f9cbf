/*
 * Adapts a parameterless Action to WPF's ICommand. It always reports executable, ignores the
 * command parameter, never raises CanExecuteChanged, and does nothing when built with a null
 * action.
 */
using System;
using System.Windows.Input;

namespace DYMO.Common
{
  public class MyCommand : ICommand
  {
    readonly Action _executeMethod;

    public MyCommand(Action executeMethod)
    {
      _executeMethod = executeMethod;
    }

    public bool CanExecute()
    {
      return true;
    }

    public void Execute()
    {
      if (_executeMethod != null)
      {
        _executeMethod();
      }
    }

    // Handle the event, but don't do anything special
    public event EventHandler CanExecuteChanged { add { } remove { } }

    bool ICommand.CanExecute(object parameter)
    {
      return CanExecute();
    }

    void ICommand.Execute(object parameter)
    {
      Execute();
    }
  }
}
