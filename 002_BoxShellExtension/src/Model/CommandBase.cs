using System;
using System.Windows.Input;

#if FBTEXT
namespace FBTExt.Model
#else
namespace BoxShellExtension.Model
#endif
{
    /// <summary>
    /// ICommand wrapping a delegate. Without a canExecute predicate, the command can always run.
    /// </summary>
    public class CommandBase : ICommand
    {
        private readonly Func<bool> canExecute;
        private readonly Action<object> execute;

        public CommandBase(Action<object> execute) : this(execute, null)
        { }
        public CommandBase(Action<object> execute, Func<bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }
        #pragma warning disable 0067
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute();
        }

        public void Execute(object parameter)
        {
            this.execute(parameter);
        }
    }
}
