/*
 * Lists the tiers and the tariff line items shown on one tariff page.
 */
using System.Collections.Generic;

namespace AlviVel.AwardService.DataTransfer.Dtos
{
    public class TariffPageDto
    {
        public IList<TierDto> Tiers { get; set; }
        public IList<TariffLineItemDto> TariffLineItems { get; set; }
    }
}
