/*
 * A clock that returns real platform time until UseMockedTime is called; from then on, each read
 * of UtcNow returns a held value that first moves forward by a fixed step. Tests steer the held
 * value with Set, SetCannedDateTime and Add, and can pause the stepping with PreventTimeIncrement.
 * Reset moves the held value back to the construction-time start and returns the clock to real
 * time.
 */
using System;

namespace AlviVel.Common.Time
{
    public class CannedTimeNow : ITimeNow
    {
        private readonly UtcTime _initialTime;
        private readonly TimeSpan _incrementTime;
        private UtcTime _cannedDateTime;
        private bool _doNotIncrementTime;
        private readonly ITimeNow _timeNow = new PlatformTime();
        private bool _useRealTime = true;
        private bool _useMockedTime;

        public CannedTimeNow(UtcTime cannedDateTime = null, TimeSpan? incrementTime = null)
        {
            // With no start time given, the real clock's time at construction is captured here and
            // reused by every later Reset().
            _initialTime = cannedDateTime ?? _timeNow.UtcNow;
            _cannedDateTime = _initialTime;
            // A zero default step means mocked reads keep returning the same value until Set or
            // Add changes it.
            _incrementTime = incrementTime ?? TimeSpan.Zero;
        }

        public UtcTime UtcNow
        {
            get
            {
                // UseRealTime and UseMockedTime always flip both flags together, so this in effect
                // tests a single mode; a new instance starts in real time.
                if (_useRealTime && !_useMockedTime)
                {
                    return _timeNow.UtcNow;
                }

                return CannedTimeIncrementApplied();
            }
        }

        public LocalTime LocalNow(TimeZoneInfo timeZoneInfo)
        {
            return UtcNow.ToLocalTime(timeZoneInfo);
        }

        public Date DateNow(TimeZoneInfo timeZoneInfo)
        {
            return LocalNow(timeZoneInfo).Date;
        }

        public void Add(TimeSpan timeSpan)
        {
            // The span is added through DateTime and converted back. For example, with a 1 s step
            // and a held 12:00:00, three mocked reads give 12:00:01, 12:00:02 and 12:00:03.
            _cannedDateTime = TimeConvert.ToUtcTime(TimeConvert.ToDateTime(_cannedDateTime).Add(timeSpan));
        }

        public void Set(UtcTime dateTime)
        {
            _cannedDateTime = dateTime;
        }

        public void PreventTimeIncrement()
        {
            _doNotIncrementTime = true;
        }

        public void RestartTimeIncrement()
        {
            _doNotIncrementTime = false;
        }

        public void UseRealTime()
        {
            _useRealTime = true;
            _useMockedTime = false;
        }

        public void UseMockedTime()
        {
            _useRealTime = false;
            _useMockedTime = true;
            // Entering mocked mode clears any earlier PreventTimeIncrement, so stepping resumes.
            RestartTimeIncrement();
        }

        public void Reset(UtcTime cannedTime = null)
        {
            _cannedDateTime = cannedTime ?? _initialTime;
            // Reset also leaves mocked mode, so a test must call UseMockedTime again to get canned
            // values.
            UseRealTime();
        }

        private UtcTime CannedTimeIncrementApplied()
        {
            if (_doNotIncrementTime)
            {
                return _cannedDateTime;
            }

            // The step is applied before returning, so even the first mocked read is one step past
            // the value given to Set.
            Add(_incrementTime);
            return _cannedDateTime;
        }

        public void SetCannedDateTime(UtcTime cannedDateTime)
        {
            _cannedDateTime = cannedDateTime;
        }
    }
}
