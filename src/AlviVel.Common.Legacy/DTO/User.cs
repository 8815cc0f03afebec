using AlviVel.Common.Time;

namespace AlviVel.Common.Legacy.DTO
{
    public class User : BaseAuditDTO
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string MobileNumber { get; set; }

        public string PostalCode { get; set; }

        public Address Address { get; set; }

        public bool TermsAgreed { get; set; }

        /// <summary>
        /// The three consent times are null or Undefined when the consent was not given.
        /// </summary>
        public UtcTime TermsOfUseAgreedToAt { get; set; }

        public UtcTime PrivacyPolicyUnderstoodAt { get; set; }

        public UtcTime MarketingConsentedToAt { get; set; }

        public bool DoNotNudge { get; set; }

        /// <summary>
        /// Culture name such as "en-GB".
        /// </summary>
        public string Culture { get; set; }
    }
}
