/*
 * Records one points transaction as a description and an integer amount.
 */
namespace AlviVel.AwardService.DataTransfer.Dtos
{
    public class PointsTransactionDto
    {
        public string Description { get; set; }
        public int Amount { get; set; }
    }
}
