/*
 * Pairs a dog's id with its monitor; a null monitor is rejected, while any Guid, even Guid.Empty,
 * is accepted.
 */
using System;
using Newtonsoft.Json;

namespace AlviVel.Common.Monitors
{
    public class DogMonitor
    {
        private readonly Monitor _monitor;

        public DogMonitor(Guid dogId, Monitor monitor)
        {
            if (monitor == null)
            {
                throw new ArgumentNullException(nameof(monitor));
            }

            DogId = dogId;
            _monitor = monitor;
        }

        public Guid DogId { get; }

        /// <summary>
        /// Monitor is abstract, so MonitorJsonConverter handles its concrete subtypes.
        /// </summary>
        [JsonConverter(typeof(MonitorJsonConverter))]
        public Monitor Monitor => _monitor;
    }
}
