// Stand-in for the Android main (UI) thread and its looper: one thread that runs queued work in order.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Headless
{
    // With the app built in, Monitor alone would name the namespace AlviVel.Mobile.Monitor.
    using Monitor = System.Threading.Monitor;

    /// <summary>
    /// Runs posted work one item at a time, in order, on one dedicated thread, and is that thread's
    /// SynchronizationContext, so awaits started there resume there. When the queue runs dry after
    /// some work, <see cref="Idle"/> is raised on the thread (the renderer stand-in syncs the screen then).
    /// </summary>
    public sealed class MainThreadDispatcher : SynchronizationContext
    {
        private readonly object _gate = new object();
        private readonly Queue<Action> _queue = new Queue<Action>();
        private readonly HashSet<Timer> _timers = new HashSet<Timer>();
        private readonly Stopwatch _clock = Stopwatch.StartNew();
        private readonly Thread _thread;
        private bool _idleDue;
        private bool _running;
        private long _lastActivity;

        public MainThreadDispatcher()
        {
            _thread = new Thread(Loop) { Name = "main", IsBackground = true };
            _thread.Start();
        }

        /// <summary>Raised on the main thread whenever the queue has just been emptied.</summary>
        public event Action Idle;

        public bool IsMainThread => Thread.CurrentThread == _thread;

        public void Post(Action work)
        {
            lock (_gate)
            {
                _queue.Enqueue(work);
                Monitor.PulseAll(_gate);
            }
        }

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread)
                d(state);
            else
                Invoke(() => d(state));
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>
        /// Runs the work on the main thread and waits for it; an exception is reported as unhandled
        /// (as it would crash a device) and the default value is returned.
        /// </summary>
        public T Invoke<T>(Func<T> work)
        {
            if (IsMainThread)
                return Run(work);

            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() => done.SetResult(Run(work)));
            return done.Task.Result;
        }

        public void Invoke(Action work) => Invoke(() => { work(); return true; });

        /// <summary>Calls back on the main thread after each interval for as long as it returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Post(() =>
            {
                if (Run(callback))
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                }
                else
                {
                    lock (_timers)
                        _timers.Remove(timer);
                    timer.Dispose();
                }
            }), null, Timeout.Infinite, Timeout.Infinite);

            lock (_timers)
                _timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// Blocks until no work has run for <paramref name="quiet"/>, or <paramref name="max"/> has passed.
        /// </summary>
        public void WaitUntilQuiet(TimeSpan quiet, TimeSpan max)
        {
            var until = _clock.Elapsed + max;
            while (_clock.Elapsed < until)
            {
                lock (_gate)
                {
                    if (_queue.Count == 0 && !_running && !_idleDue
                        && _clock.ElapsedTicks - _lastActivity >= quiet.TotalSeconds * Stopwatch.Frequency)
                        return;
                }

                Thread.Sleep(10);
            }
        }

        private void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action work;
                lock (_gate)
                {
                    while (_queue.Count == 0 && !_idleDue)
                        Monitor.Wait(_gate);

                    work = _queue.Count > 0 ? _queue.Dequeue() : null;
                    _idleDue = work != null;
                    _running = true;
                }

                Run(work ?? (() => Idle?.Invoke()));

                lock (_gate)
                {
                    _running = false;
                    _lastActivity = _clock.ElapsedTicks;
                }
            }
        }

        private static T Run<T>(Func<T> work)
        {
            try
            {
                return work();
            }
            catch (Exception e)
            {
                ReportUnhandled(e);
                return default;
            }
        }

        private static void Run(Action work) => Run(() => { work(); return true; });

        internal static void ReportUnhandled(Exception e)
            => Console.Out.WriteLine($"[unhandled] {e}");
    }
}
