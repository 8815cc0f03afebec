/*
 * Reports the outcome of a points redemption; two factory methods build the failure and success
 * forms.
 */
namespace AlviVel.AwardService.DataTransfer.Dtos
{
    public class PointsRedemptionResponse
    {
        public bool Success { get; set; }
        public string ErrorType { get; set; }
        public string ErrorDescription { get; set; }
        public int PointsRedeemed { get; set; }
        public int PointsRemaining { get; set; }

        /// <summary>
        /// Sets Success to false. PointsRedeemed stays 0, and PointsRemaining is 0 unless a
        /// remaining count is passed.
        /// </summary>
        public static PointsRedemptionResponse CreateErrorResponse(
            string errorType, 
            string errorDescription,
            int remainingPoints = 0) => new PointsRedemptionResponse
            {
                ErrorDescription = errorDescription,
                ErrorType = errorType, 
                Success = false,
                PointsRemaining = remainingPoints
            };

        /// <summary>
        /// Leaves ErrorType and ErrorDescription null. For example, (50, 150) gives Success true
        /// with 50 points redeemed and 150 left.
        /// </summary>
        public static PointsRedemptionResponse CreateSuccessResponse(int pointsRedeemed, int pointsRemaining) =>
            new PointsRedemptionResponse
            {
                PointsRedeemed = pointsRedeemed,
                PointsRemaining = pointsRemaining, 
                Success = true
            };
    }
}
