/*
 * Typed counterpart of BaseCommand with the same layout of one action or one task delegate and an
 * async void Execute, converting the untyped parameter through ToParameter before each call to a
 * delegate or predicate.
 */
using System;
using System.Threading.Tasks;

namespace AlviVel.Xamvvm.Core
{
    /// <summary>
    /// Command whose parameter is cast to T. A null parameter becomes default(T); a parameter of
    /// another type makes CanExecute false and Execute throw.
    /// </summary>
    public class BaseCommand<T> : IBaseCommand
    {
        private readonly Action<T> _action;
        private readonly Func<T, Task> _task;
        private readonly Func<T, bool> _canExecute;

        public BaseCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _action = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public BaseCommand(Func<T, Task> execute, Func<T, bool> canExecute = null)
        {
            _task = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // For example, BaseCommand<int> given "5" returns false here without calling the
            // predicate, while null goes on as 0.
            if (parameter != null && !(parameter is T))
                return false;

            return _canExecute == null || _canExecute(ToParameter(parameter));
        }

        public async void Execute(object parameter)
        {
            // Conversion happens before any delegate runs, so a wrong-typed parameter throws
            // InvalidCastException even when CanExecute was never asked.
            var typedParameter = ToParameter(parameter);
            if (_action != null)
            {
                _action(typedParameter);
                return;
            }

            await _task(typedParameter);
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        private static T ToParameter(object parameter)
        {
            // For a value type T, null becomes 0 or false, so the delegate cannot tell a missing
            // parameter from that value.
            return parameter == null ? default(T) : (T)parameter;
        }
    }
}
