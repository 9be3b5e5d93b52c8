/*
 * Adapts either a parameterless action or one that takes the command parameter into a WPF
 * ICommand, optionally gated by a predicate that decides whether it may run.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace GartaNo.Command {
  public class NMCommandBase : ICommand {
    private readonly Func<bool> canExecute;
    public event EventHandler CanExecuteChanged;

    private Action m_execute1 = null;
    private Action<object> m_execute2 = null;

    public NMCommandBase(Action execute1) {
      m_execute1 = execute1;
    }

    public NMCommandBase(Action execute1, Func<bool> canExecute) {
      m_execute1 = execute1;
      this.canExecute = canExecute;
    }

    public NMCommandBase(Action<object> execute2) {
      m_execute2 = execute2;
    }

    public NMCommandBase(Action<object> execute2, Func<bool> canExecute) {
      m_execute2 = execute2;
      this.canExecute = canExecute;
    }

    public bool CanExecute(object parameter) {
      // Without a predicate the command always reports itself executable, and the parameter is
      // ignored either way.
      return (canExecute == null) ? true : canExecute();
    }

    public void Execute(object parameter) {
      // Each constructor sets only one of the two actions, so at most one branch runs.
      if (m_execute1 != null) { 
        m_execute1();

      } else if (m_execute2 != null) {
        m_execute2(parameter);
      }
    }
  }
}
