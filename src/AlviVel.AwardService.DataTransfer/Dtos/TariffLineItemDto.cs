/*
 * Pairs a tariff description with its integer point value.
 */
namespace AlviVel.AwardService.DataTransfer.Dtos
{
    public class TariffLineItemDto
    {
        public string Description { get; set; }
        public int Points { get; set; }
    }
}
