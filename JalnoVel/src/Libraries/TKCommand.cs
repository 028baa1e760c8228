/*
 * The command every page model and view uses. It wraps a synchronous or asynchronous action,
 * with or without the command parameter, and can always execute. The synchronous part of the
 * action runs inside Execute; an asynchronous action goes on after its first await.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace JalnoVel.Libraries
{
    public class TKCommand : ICommand
    {
        private readonly Func<object, Task> _execute;

        public TKCommand(Action execute) : this(parameter => { execute(); return Task.CompletedTask; })
        {
        }

        public TKCommand(Action<object> execute) : this(parameter => { execute(parameter); return Task.CompletedTask; })
        {
        }

        public TKCommand(Func<Task> execute) : this(parameter => execute())
        {
        }

        public TKCommand(Func<object, Task> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public async void Execute(object parameter) => await _execute(parameter);
    }
}
