/*
 * Asks to spend a number of points on a named prize.
 */
namespace AlviVel.AwardService.DataTransfer.Dtos
{
    public class PointsRedemptionRequest
    {
        public int PointsRequested { get; set; }
        public string PrizeName { get; set; }
    }
}
