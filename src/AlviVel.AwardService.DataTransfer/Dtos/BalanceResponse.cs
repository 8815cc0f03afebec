/*
 * Returns two point figures: the current balance and the total balance.
 */
namespace AlviVel.AwardService.DataTransfer.Dtos
{
    public class BalanceResponse
    {
        public int CurrentBalance { get; set; }
        public int TotalBalance { get; set; }
    }
}
