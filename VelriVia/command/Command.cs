using System;
using System.Windows.Input;

namespace VelriVia.command
{
    /// <summary>
    /// An ICommand that runs the given action with the command parameter; it can always execute.
    /// </summary>
    public class Command : ICommand
    {
        private readonly Action<object> execute;

        public Command(Action<object> execute)
        {
            this.execute = execute;
        }

        public event EventHandler? CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object? parameter) => true;

        public void Execute(object? parameter) => execute(parameter!);
    }
}
