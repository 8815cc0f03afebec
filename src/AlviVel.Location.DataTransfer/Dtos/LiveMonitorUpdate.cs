/*
 * Carries a monitor update for one dog; Newtonsoft.Json builds it through the marked constructor,
 * matching JSON names to parameter names.
 */
using System;
using Newtonsoft.Json;
using AlviVel.Common.Monitors;

namespace AlviVel.Location.DataTransfer.Dtos
{
    public class LiveMonitorUpdate
    {
        [JsonConstructor]
        public LiveMonitorUpdate(Guid dogId, LocationMonitor locationMonitor)
        {
            DogId = dogId;
            LocationMonitor = locationMonitor;
        }

        public Guid DogId { get; set; }
        
        /// <summary>
        /// Nullable, so a null or absent monitor in the JSON still deserializes.
        /// </summary>
        public LocationMonitor? LocationMonitor { get; set; }
    }
}
