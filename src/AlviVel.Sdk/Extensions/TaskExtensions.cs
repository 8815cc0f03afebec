/*
 * Extends tasks with timeouts and cancellation by racing each task against a delay or a
 * cancellation signal. The winner is mapped to a value, a Maybe, a bool or an exception.
 * Non-generic tasks are first wrapped into Task<VoidResult> so that the generic helpers can serve
 * them.
 */
using AlviVel.Maybe;

namespace AlviVel.Sdk.Extensions
{
    public static partial class TaskExtensions
    {
        private const string DefaultDescription = "The operation";

        public static async Task<T> TimeoutAfter<T>(this Task<T> task, TimeSpan timeout, string description = DefaultDescription)
        {
            // Throws a TimeoutException such as "The operation has timed out." when the delay
            // wins. A fault in the task itself is rethrown unchanged.
            return await task.OnTimeout(timeout,
                result => result, () => throw new TimeoutException($"{description} has timed out."));
        }

        public static async Task TimeoutAfter(this Task task, TimeSpan timeout, string description = DefaultDescription)
        {
            var taskWithVoidResult = WrapWithVoidResult(task);
            await taskWithVoidResult.TimeoutAfter(timeout, description);
        }

        public static async Task<Maybe.Maybe<T>> ReturnOnTimeout<T>(this Task<T> task, TimeSpan timeout)
        {
            return await task.OnTimeout(timeout, result => result.ToMaybe(), () => Maybe.Maybe<T>.Nothing);
        }

        public static async Task<bool> ReturnOnTimeout(this Task task, TimeSpan timeout)
        {
            Func<VoidResult, bool> onSuccess = _ => true;
            var taskWithVoidResult = WrapWithVoidResult(task);
            return await taskWithVoidResult.OnTimeout(timeout, onSuccess, () => false);
        }

        /// <summary>
        /// The losing task is not cancelled. On timeout the original task keeps running, and its
        /// outcome is not observed here. Awaiting the finished task, rather than reading its
        /// result, rethrows its exception.
        /// </summary>
        private static async Task<TOut> OnTimeout<TIn, TOut>(this Task<TIn> task, TimeSpan timeout, Func<TIn, TOut> onSuccess, Func<TOut> onFailure)
        {
            var timeoutTask = Task.Delay(timeout);
            var completedTask = await Task.WhenAny(task, timeoutTask);
            if (completedTask == task)
            {
                var result = await task;
                return onSuccess(result);
            }

            return onFailure();
        }

        public static async Task<T> CancelWith<T>(this Task<T> task, CancellationToken cancellationToken)
        {
            var cancellationTaskCompletionSource = new TaskCompletionSource<T>();

            // Cancellation completes the source as cancelled, so awaiting it below throws
            // TaskCanceledException while the original task keeps running.
            cancellationToken.Register(() => cancellationTaskCompletionSource.TrySetCanceled());

            var completedTask = await Task.WhenAny(task, cancellationTaskCompletionSource.Task);

            return await completedTask;
        }

        public static async Task CancelWith(this Task task, CancellationToken cancellationToken)
        {
            var taskWithVoidResult = WrapWithVoidResult(task);
            await taskWithVoidResult.CancelWith(cancellationToken);
        }

        public static async Task<Maybe.Maybe<T>> ReturnOnCancellation<T>(this Task<T> task, CancellationToken cancellationToken)
        {
            // An already cancelled token returns Nothing without waiting on the task.
            if (cancellationToken.IsCancellationRequested)
                return Maybe.Maybe<T>.Nothing;

            var cancellationTaskCompletionSource = new TaskCompletionSource<Maybe.Maybe<T>>();
            cancellationToken.Register(() => cancellationTaskCompletionSource.TrySetResult(Maybe.Maybe<T>.Nothing));

            // Checked again after registering, so cancellation that arrived in between returns
            // early.
            if (cancellationToken.IsCancellationRequested)
                return Maybe.Maybe<T>.Nothing;

            async Task<Maybe.Maybe<T>> CreateTask()
            {
                var result = await task;
                return result.ToMaybe();
            }

            var completedTask = await Task.WhenAny(CreateTask(), cancellationTaskCompletionSource.Task);

            return await completedTask;
        }

        /// <summary>
        /// The wrapper awaits the original task, so its exceptions reach whoever awaits the
        /// VoidResult task.
        /// </summary>
        public static Task<VoidResult> WrapWithVoidResult(this Task task)
        {
            async Task<VoidResult> CreateTask()
            {
                await task;
                return new VoidResult();
            }

            return CreateTask();
        }
    }
}
