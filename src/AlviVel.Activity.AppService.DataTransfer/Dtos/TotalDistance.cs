/*
 * Total distance in meters over a range, plus whether any activity data existed.
 */
namespace AlviVel.Activity.AppService.DataTransfer.Dtos
{
    public class TotalDistance
    {
        public double DistanceInMeters { get; set; }
        public bool HasActivityData { get; set; }
    }
}
