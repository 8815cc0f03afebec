/*
 * Immutable summary of a walk's activity totals (calories, steps and distance), set once by the
 * constructor; WalkPageDto holds it as an optional value.
 */
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Location.AppService.DataTransfer.Dtos.Walks
{
    public class ActivityDuringWalk
    {
        public ActivityDuringWalk(int totalKCalBurned, int totalSteps, Distance totalDistance)
        {
            TotalKCalBurned = totalKCalBurned;
            TotalSteps = totalSteps;
            TotalDistance = totalDistance;
        }
        
        public int TotalKCalBurned { get; }
        public int TotalSteps { get; }
        public Distance TotalDistance { get; }
    }
}
