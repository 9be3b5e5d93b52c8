/*
 * Adapts a delegate to WPF's ICommand. Execute passes the command parameter to the action.
 * CanExecute is true when no predicate was given; otherwise it returns the predicate's result and
 * ignores the parameter.
 */
using System;
using System.Windows.Input;

namespace BoxMini.Model
{
    public class CommandBase : ICommand
    {
        private readonly Action<object> execute;
        private readonly Func<bool> canExecute;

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
            return this.canExecute == null || this.canExecute();
        }

        public void Execute(object parameter)
        {
            this.execute(parameter);
        }
    }
}
