/*
 * Carries one dog's location monitor state as a JSON-serialisable update; Json.NET builds it
 * through the marked constructor, matching parameter names to JSON properties.
 */
using System;
using Newtonsoft.Json;

namespace AlviVel.Location.AppService.DataTransfer.Dtos
{
    public class LiveMonitorUpdate
    {
        [JsonConstructor]
        public LiveMonitorUpdate(Guid dogId, AlviVel.Common.Monitors.LocationMonitor locationMonitor)
        {
            DogId = dogId;
            LocationMonitor = locationMonitor;
        }

        public Guid DogId { get; set; }
        public AlviVel.Common.Monitors.LocationMonitor LocationMonitor { get; set; }
    }
}
