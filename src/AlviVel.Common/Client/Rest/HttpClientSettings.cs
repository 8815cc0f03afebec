/*
 * Holds the HTTP client timeout, which must be set to a non-null TimePeriod before it is read.
 * Reading it while unset, or assigning null, throws.
 */
using System;
using AlviVel.Common.Time;

namespace AlviVel.Common.Client.Rest
{
    public class HttpClientSettings
    {
        private TimePeriod _timeout;

        public TimePeriod Timeout
        {
            get => _timeout ?? throw new InvalidOperationException(
                       "[NullGuard] Return value of property 'AlviVel.Common.Time.TimePeriod AlviVel.Common.Client.Rest.HttpClientSettings::Timeout()' is null.");
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value),
                        "[NullGuard] Cannot set the value of property 'AlviVel.Common.Time.TimePeriod AlviVel.Common.Client.Rest.HttpClientSettings::Timeout()' to null.");

                _timeout = value;
            }
        }
    }
}
