/*
 * Sends a keep-alive for one dog to the location API every 30 seconds through a repeating timer
 * until it is stopped. BeginSending sets the active flag, records a new generation number and
 * starts the timer. On each tick the callback checks both the flag and that its generation is
 * still the latest. If so it sends the keep-alive in the background; otherwise it returns false,
 * which ends the timer. StopSending only clears the flag, so the timer ends on its next tick. The
 * shim hands the period to the Xamarin.Forms device timer, which repeats while the callback
 * returns true.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.Connections.API.Location;
using Device = Xamarin.Forms.Device;

namespace AlviVel.Mobile.UI.Services.Location.KeepAlive
{
    public class PeriodicKeepAliveSender : IPeriodicKeepAliveSender
    {
        private const int KeepAliveSeconds = 30;
        private readonly ILocationClientApi _locationClientApi;
        private readonly ILogger _logger;
        private readonly ISimpleTimer _simpleTimer;
        private bool _keepActioning;
        /// <summary>
        /// Incremented on each start. A callback that captured an older number sees a mismatch and
        /// ends, so a stop followed by a quick restart doesn't leave two timers sending.
        /// </summary>
        private int _generation;

        public PeriodicKeepAliveSender(ILocationClientApi locationClientApi,
            ILogger logger,
            ISimpleTimer simpleTimer)
        {
            _locationClientApi = locationClientApi;
            _logger = logger;
            _simpleTimer = simpleTimer;
        }

        public Task BeginSending(Guid dogId)
        {
            // A second start while active is logged as an error and ignored, which keeps one timer
            // per sender.
            if (_keepActioning)
            {
                _logger.Log(LogEntry.Error(this,
                    LogData.Create("The app's attempt at starting a secondary periodic Keep Alive has been thwarted")));

                return Task.CompletedTask;
            }

            _keepActioning = true;
            var generation = ++_generation;
            _logger.Log(LogEntry.Info(this, $"Periodic sending of Keep Alive has been started"));

            _simpleTimer.Start(TimePeriod.FromSeconds(KeepAliveSeconds), () =>
            {
                // Example: start (generation 1), stop, start again (generation 2). On its next
                // tick the first timer compares 1 with 2, finds a mismatch and returns false.
                var stillCurrent = _keepActioning && generation == _generation;
                if (stillCurrent)
                {
                    SendKeepAliveInBackground(dogId);
                }

                return stillCurrent;
            });

            return Task.CompletedTask;
        }

        /// <summary>
        /// Runs the API call on the thread pool so the timer callback returns at once; the callback
        /// doesn't await the task.
        /// </summary>
        private Task SendKeepAliveInBackground(Guid dogId) =>
            Task.Run(() =>
            {
                _logger.Log(LogEntry.Info(this, $"Keep Alive sent for dog:\t{dogId}"));
                return Task.FromResult(_locationClientApi.KeepMonitorAlive(dogId));
            });

        public void StopSending()
        {
            _logger.Log(LogEntry.Info(this, $"Periodic sending of Keep Alive has been stopped"));
            _keepActioning = false;
        }

        public bool InProgress => _keepActioning;
    }

    public class XamarinFormsDeviceTimerShim : ISimpleTimer
    {
        public void Start(TimePeriod timePeriod, Func<bool> continueExecution) =>
            Xamarin.Forms.Device.StartTimer(TimeSpan.FromSeconds(timePeriod.TotalSeconds), continueExecution);
    }
}
