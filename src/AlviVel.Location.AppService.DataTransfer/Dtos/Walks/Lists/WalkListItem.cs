/*
 * Immutable list entry for one walk, keyed by its UTC start time, the same value GetWalk and
 * DeleteWalk take, plus a place name.
 */
using AlviVel.Common.Time;

namespace AlviVel.Location.AppService.DataTransfer.Dtos.Walks.Lists
{
    public class WalkListItem
    {
        public WalkListItem(UtcTime startedAt, string placeName)
        {
            StartedAt = startedAt;
            PlaceName = placeName;
        }

        public UtcTime StartedAt { get; }
        public string PlaceName { get; }
    }
}
