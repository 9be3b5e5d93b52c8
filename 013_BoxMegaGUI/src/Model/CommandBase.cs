/*
 * Adapts a delegate to ICommand so a model can expose an action as a bindable command, optionally
 * gated by a predicate.
 */
using System;
using System.Windows.Input;

namespace BoxMegaGUI.Model
{
    public class CommandBase : ICommand
    {
        private readonly Func<bool> canExecute;
        private readonly Action<object> execute;

        public CommandBase(Action<object> execute)
            : this(execute, null)
        {
        }

        public CommandBase(Action<object> execute, Func<bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // With no predicate the command is always enabled; the parameter is never passed to
            // the predicate.
            return canExecute == null || canExecute();
        }

        public void Execute(object parameter)
        {
            // The command parameter is passed through unchanged to the stored action.
            execute(parameter);
        }
    }
}
