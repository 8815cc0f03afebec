/*
 * Runs an action on the main thread at a fixed interval. Begin queues it once immediately, then a
 * repeating System.Timers.Timer queues it again on each Elapsed, which fires on a thread-pool
 * thread.
 */
using System;
using System.Timers;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.Utilities.Utilities.Interval;

namespace AlviVel.Mobile.UI.Services.UI.Interval
{
    public class TimerActionOnInterval : IActionOnInterval
    {
        private readonly IMainThreadInvoker _mainThreadInvoker;
        private Action _actionOnTick;
        private Timer _timer;

        public TimerActionOnInterval(IMainThreadInvoker mainThreadInvoker) => _mainThreadInvoker = mainThreadInvoker;

        public void Begin(Action actionOnTick, TimeSpan interval)
        {
            _actionOnTick = actionOnTick;

            _timer = new Timer {AutoReset = true, Interval = interval.TotalMilliseconds};
            _timer.Elapsed += TimerOnElapsed;

            _mainThreadInvoker.BeginInvokeOnMainThread(actionOnTick);
            _timer.Start();
        }

        /// <summary>
        /// Does nothing unless running. Stopping and restarting resets the countdown, so with a 10
        /// s interval and 3 s already elapsed, switching to 5 s makes the next tick come 5 s after
        /// the change.
        /// </summary>
        public void ChangeInterval(TimeSpan newInterval)
        {
            if (!IsRunning) return;

            _timer.Stop();
            _timer.Interval = newInterval.TotalMilliseconds;
            _timer.Start();
        }

        public bool IsRunning => _timer?.Enabled ?? false;

        private void TimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            _mainThreadInvoker.BeginInvokeOnMainThread(_actionOnTick);
        }

        public void Stop()
        {
            if (_timer == null) return;

            _timer.Elapsed -= TimerOnElapsed;
            _timer.Stop();
        }
    }
}
