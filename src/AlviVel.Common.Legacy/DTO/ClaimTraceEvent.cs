namespace AlviVel.Common.Legacy.DTO
{
    public class ClaimTraceEvent
    {
        public enum ClaimTraceEventType
        {
        }

        /// <summary>
        /// Must be set, with its Contract: both ids are taken from here for the route.
        /// </summary>
        public ContractClaim Claim { get; set; }
    }
}
