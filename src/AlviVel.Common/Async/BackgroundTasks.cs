/*
 * Launches asynchronous work without waiting on it and logs the outcome only when that work faults
 * or is cancelled. Both public entry points go through StartNewTask, which runs the delegate on a
 * long-running task. It attaches a continuation to the task the delegate returns. That
 * continuation reports failures with the calling member's name, captured by CallerMemberName.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using AlviVel.Common.Logging;

namespace AlviVel.Common.Async
{
    public class BackgroundTasks
    {
        private const TaskCreationOptions BackgroundCreationOptions = TaskCreationOptions.AttachedToParent | TaskCreationOptions.LongRunning;
        /// <summary>
        /// NotOnRanToCompletion limits the continuation to faulted or cancelled tasks, so
        /// successful work is never logged.
        /// </summary>
        private const TaskContinuationOptions DefaultContinuationOptions = TaskContinuationOptions.NotOnRanToCompletion;

        private readonly ILogger _logger;

        public BackgroundTasks(ILogger logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// The awaited task ends once function has returned its task, not when that task finishes.
        /// </summary>
        public async Task StartInBackground(Func<Task> function,
           [CallerMemberName] string caller = "")
        {
            if (function == null) throw new ArgumentNullException(nameof(function));
            if (caller == null) throw new ArgumentNullException(nameof(caller));
            await StartNewTask(function, caller);
        }

        /// <summary>
        /// The task from StartNewTask is discarded, so nothing observes it.
        /// </summary>
        public void StartInBackgroundSync(Func<Task> function, [CallerMemberName] string caller = "")
        {
            if (function == null) throw new ArgumentNullException(nameof(function));
            if (caller == null) throw new ArgumentNullException(nameof(caller));
            StartNewTask(function, caller);
        }

        private Task StartNewTask(Func<Task> function, string caller = "")
        {
            return Task.Factory.StartNew(
                () =>
                {
                    // If function throws before returning a task, the exception faults the outer
                    // StartNew task and the logging continuation never runs.
                    function()
                        .ContinueWith(t => DefaultContinuationAction(t, caller),
                            DefaultContinuationOptions)
                        .ConfigureAwait(false);
                }, BackgroundCreationOptions);
        }

        private void DefaultContinuationAction(Task t, string caller)
        {
            if (t.IsFaulted)
            {
                // A fault whose inner exception is a TaskCanceledException is not logged as an
                // error; other inner exceptions are logged with the caller name.
                if (t.Exception?.InnerException != null)
                    if (!(t.Exception?.InnerException is TaskCanceledException))
                    {
                        var logData = LogData.Create(t.Exception,
                            $"Background task failed to start from caller {caller}.");
                        _logger.Log(LogEntry.Error(this, logData));
                    }
            }

            // A cancelled task is logged at debug level only.
            if (t.IsCanceled)
                _logger.Log(LogEntry.Debug(this,
                    LogData.Create("Background task failed due to cancellation.", t)));
        }
    }
}
