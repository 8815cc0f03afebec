/*
 * Immutable holder that pairs a remaining point count with a tier name, both set once through the
 * constructor.
 */
namespace AlviVel.Mobile.UI.ViewModels.Points
{
    public class PointsToGoViewModel
    {
        public PointsToGoViewModel(int remainingPoints, string tierName)
        {
            RemainingPoints = remainingPoints;
            TierName = tierName;
        }

        public int RemainingPoints { get; }
        public string TierName { get; }
    }
}
