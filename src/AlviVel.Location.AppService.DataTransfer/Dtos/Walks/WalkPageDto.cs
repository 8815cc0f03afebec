/*
 * Immutable detail of one walk: UTC start and end times, a time zone name, the waypoint list, and
 * activity totals that may be absent.
 */
using System.Collections.Generic;
using AlviVel.Common.Location;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Location.AppService.DataTransfer.Dtos.Walks
{
    public class WalkPageDto
    {
        public WalkPageDto(UtcTime startedAt, UtcTime endedAt, TimeZoneName timeZoneName, List<GeoPoint> waypoints, Maybe<ActivityDuringWalk> activityDuringWalk)
        {
            StartedAt = startedAt;
            EndedAt = endedAt;
            TimeZoneName = timeZoneName;
            Waypoints = waypoints;
            ActivityDuringWalk = activityDuringWalk;
        }

        public UtcTime StartedAt { get; }
        public UtcTime EndedAt { get; }
        public TimeZoneName TimeZoneName { get; }
        public List<GeoPoint> Waypoints { get; }
        /// <summary>
        /// Maybe lets a walk exist without activity data, instead of relying on null.
        /// </summary>
        public Maybe<ActivityDuringWalk> ActivityDuringWalk { get; }
    }
}
