/*
 * Wraps either a synchronous action or an asynchronous delegate as a command; which of _action and
 * _task is set depends on the constructor that ran, and the other stays null. Overloads taking a
 * parameterless predicate adapt it through IgnoreParameter, and the static factories just choose
 * the overload by delegate type. Because Execute is async void, an exception from the awaited task
 * is raised on the synchronization context, not returned to whoever called Execute.
 * CanExecuteChanged fires only when RaiseCanExecuteChanged is called explicitly.
 */
using System;
using System.Threading.Tasks;

namespace AlviVel.Xamvvm.Core
{
    /// <summary>
    /// Command over an action or a task taking the untyped command parameter. A task is started
    /// by Execute and not awaited by the caller; with no canExecute the command can always run.
    /// </summary>
    public class BaseCommand : IBaseCommand
    {
        private readonly Action<object> _action;
        private readonly Func<object, Task> _task;
        private readonly Func<object, bool> _canExecute;

        public BaseCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            _action = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public BaseCommand(Func<object, Task> execute, Func<object, bool> canExecute = null)
        {
            _task = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        /// <summary>
        /// Chains to the parameter-taking constructor; a null predicate stays null, so the command
        /// remains always runnable.
        /// </summary>
        public BaseCommand(Action<object> execute, Func<bool> canExecute)
            : this(execute, IgnoreParameter(canExecute))
        {
        }

        public BaseCommand(Func<object, Task> execute, Func<bool> canExecute)
            : this(execute, IgnoreParameter(canExecute))
        {
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// A Func&lt;bool&gt; predicate, even a null one, makes this call bind to the adapting
        /// constructor.
        /// </summary>
        public static BaseCommand FromTask(Func<object, Task> execute, Func<bool> canExecute = null)
        {
            return new BaseCommand(execute, canExecute);
        }

        public static BaseCommand<TParam> FromTask<TParam>(Func<TParam, Task> execute, Func<TParam, bool> canExecute = null)
        {
            return new BaseCommand<TParam>(execute, canExecute);
        }

        public static BaseCommand FromAction(Action<object> execute, Func<bool> canExecute = null)
        {
            return new BaseCommand(execute, canExecute);
        }

        public static BaseCommand<TParam> FromAction<TParam>(Action<TParam> execute, Func<TParam, bool> canExecute = null)
        {
            return new BaseCommand<TParam>(execute, canExecute);
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public async void Execute(object parameter)
        {
            // Execute does not consult CanExecute itself; a caller that skips that check runs the
            // delegate regardless.
            if (_action != null)
            {
                _action(parameter);
                return;
            }

            // The task is awaited inside this async void method, so its failure cannot be caught
            // by the code that called Execute.
            await _task(parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returning null instead of a wrapper keeps CanExecute's null check meaning "always
        /// runnable"; a wrapper around null would throw when invoked.
        /// </summary>
        private static Func<object, bool> IgnoreParameter(Func<bool> canExecute)
        {
            if (canExecute == null)
                return null;

            return parameter => canExecute();
        }
    }
}
