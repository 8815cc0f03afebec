/*
 * A claim under a contract; ClaimTraceEvent takes both Ids from it.
 */
using System;

namespace AlviVel.Common.Legacy.DTO
{
    public class ContractClaim
    {
        public Guid Id { get; set; }

        public Contract Contract { get; set; }
    }
}
