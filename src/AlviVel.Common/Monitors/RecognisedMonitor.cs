/*
 * Base for monitors of a known kind, storing the Guid id and a required MonitorVersion that
 * subclasses pass up; only the version is checked for null.
 */
using System;
using Newtonsoft.Json;
using AlviVel.Common.Support;

namespace AlviVel.Common.Monitors
{
    public abstract class RecognisedMonitor : Monitor
    {
        private readonly MonitorVersion _monitorVersion;

        public RecognisedMonitor(Guid id, MonitorVersion monitorVersion)
        {
            if (monitorVersion == null)
            {
                throw new ArgumentNullException(nameof(monitorVersion));
            }

            Id = id;
            _monitorVersion = monitorVersion;
        }

        public Guid Id { get; }
        
        public MonitorVersion MonitorVersion => _monitorVersion;
    }
}
