// Stands for IR.XF.Standard.Framework's SingleExecutionCommand: an async command that ignores
// new executions while one runs (and for an optional delay after it ends). It raises no
// CanExecuteChanged: a bound MenuItem would otherwise write the disabled state back into its
// page model's IsEnabled binding.
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace IR.XF.Standard.Framework.Helpers
{
    public class SingleExecutionCommand : ICommand
    {
        private readonly Func<object, Task> _func;
        private readonly int _delay;
        private bool _isExecuting;

        private SingleExecutionCommand(Func<object, Task> func, int delay)
        {
            _func = func;
            _delay = delay;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public static ICommand FromFunc(Func<Task> func, int delay = 0) => new SingleExecutionCommand(_ => func(), delay);

        public static ICommand FromFunc(Func<object, Task> func, int delay = 0) => new SingleExecutionCommand(func, delay);

        public static ICommand FromFunc<T>(Func<T, Task> func, int delay = 0) => new SingleExecutionCommand(p => func((T)p), delay);

        public bool CanExecute(object parameter) => !_isExecuting;

        public async void Execute(object parameter)
        {
            if (_isExecuting)
                return;
            _isExecuting = true;
            try
            {
                await _func(parameter);
                if (_delay > 0)
                    await Task.Delay(_delay);
            }
            finally
            {
                _isExecuting = false;
            }
        }
    }
}
