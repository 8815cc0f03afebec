/*
 * Hierarchy of statuses for a dog that has a policy; every level shares partner info and a policy
 * number. NonPolicyHolder adds the holder's email and TechnicalError adds nothing. The abstract
 * Detailed level adds product type, end date, a wording link and an optional schedule for its
 * InactivePolicy and ActivePolicy subclasses. ActivePolicy is the only one that derives a value:
 * its renewal date.
 */
using System;
using AlviVel.Common.Time;
using AlviVel.InsuranceService.DataTransfer.Dtos.Enums;
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;
using AlviVel.Maybe;

namespace AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus
{
    public abstract class Policy : RecognisedInsuranceStatus
    {
        public Policy(PartnerInfo partnerInfo, string policyNumber) : base(partnerInfo)
        {
            PolicyNumber = policyNumber;
        }

        public string PolicyNumber { get; }

        /// <summary>
        /// Carries the holder's email but none of the Detailed values.
        /// </summary>
        public class NonPolicyHolder : Policy
        {
            public NonPolicyHolder(PartnerInfo partnerInfo, string policyNumber, string holderEmail) : base(partnerInfo,
                policyNumber)
            {
                HolderEmail = holderEmail;
            }

            public string HolderEmail { get; }
        }

        public class TechnicalError : Policy
        {
            public TechnicalError(PartnerInfo partnerInfo, string policyNumber) : base(partnerInfo, policyNumber)
            {
            }
        }

        /// <summary>
        /// Both nested subclasses pass all six values up unchanged.
        /// </summary>
        public abstract class Detailed : Policy
        {
            public Detailed(PartnerInfo partnerInfo, string policyNumber, ProductType productType, UtcTime endDate,
                Uri fullPolicyWording, Maybe<string> schedule) : base(partnerInfo, policyNumber)
            {
                ProductType = productType;
                EndDate = endDate;
                FullPolicyWording = fullPolicyWording;
                Schedule = schedule;
            }

            public ProductType ProductType { get; }

            public UtcTime EndDate { get; }

            public Uri FullPolicyWording { get; }

            /// <summary>
            /// The only optional value at this level.
            /// </summary>
            public Maybe<string> Schedule { get; }

            public class InactivePolicy : Detailed
            {
                public InactivePolicy(PartnerInfo partnerInfo, string policyNumber, ProductType productType,
                    UtcTime endDate, Uri fullPolicyWording, Maybe<string> schedule)
                    : base(partnerInfo, policyNumber, productType, endDate, fullPolicyWording, schedule)
                {
                }
            }

            public class ActivePolicy : Detailed
            {
                public ActivePolicy(
                    PartnerInfo partnerInfo,
                    string policyNumber,
                    ProductType productType,
                    UtcTime endDate,
                    Uri fullPolicyWording,
                    Maybe<string> schedule,
                    bool isRenewing)
                    : base(partnerInfo, policyNumber, productType, endDate, fullPolicyWording, schedule)
                {
                    IsRenewing = isRenewing;
                    // When renewing, the renewal date is EndDate moved by AddDays(1). Otherwise it
                    // is null, so readers must check IsRenewing or test for null before use.
                    // Example: isRenewing false leaves RenewalDate null, whatever EndDate is.
                    RenewalDate = isRenewing ? endDate.AddDays(1) : null;
                }

                public bool IsRenewing { get; }

                public UtcTime RenewalDate { get; }
            }
        }
    }
}
