using System;

namespace AlviVel.Mobile.Utilities.Utilities.Interval
{
    /// <summary>
    /// Runs an action repeatedly at an interval until stopped.
    /// </summary>
    public interface IActionOnInterval
    {
        void Begin(Action actionOnTick, TimeSpan interval);

        void ChangeInterval(TimeSpan newInterval);

        bool IsRunning { get; }

        void Stop();
    }
}
