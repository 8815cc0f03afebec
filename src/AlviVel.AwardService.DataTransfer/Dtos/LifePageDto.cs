/*
 * Gathers the data for one page: current tier, an optional next tier, transactions grouped by
 * month, current and total point balances, and membership start date.
 */
using System.Collections.Generic;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.AwardService.DataTransfer.Dtos
{
    public class LifePageDto
    {
        public TierDto CurrentTier { get; set; }

        public Maybe<TierDto> NextTier { get; set; }

        public IEnumerable<MonthDto> Months { get; set; }
        
        public int CurrentPointBalance { get; set; }
        public int TotalPointBalance { get; set; }

        public Date MembershipStartDate { get; set; }
    }
}
