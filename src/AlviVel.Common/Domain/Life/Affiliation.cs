/*
 * Holds one user's affiliation with an affiliate: an optional association key, an optional time
 * when terms were agreed to, and whether it is a sponsorship. All values are fixed at
 * construction.
 */
using System;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Common.Domain.Life 
{
    [TypeQualifierAlias(nameof(Affiliation))]
    public class Affiliation
    {
        /// <summary>
        /// The constructor's guards keep these fields non-null, so the throwing getters below only
        /// fire on an instance that exists without this constructor having run.
        /// </summary>
        private readonly Affiliate? affiliate;
        private readonly Maybe<NonEmptyString>? associationKey;
        private readonly Maybe<UtcTime>? termsAgreedToAt;
        
        /// <summary>
        /// userId and isSponsorship are not checked, so Guid.Empty is accepted as a user id.
        /// </summary>
        public Affiliation(Affiliate affiliate, Maybe<NonEmptyString> associationKey, Maybe<UtcTime> termsAgreedToAt, Guid userId, bool isSponsorship)
        {
            NullGuard.NotNull(affiliate, nameof(affiliate));
            NullGuard.NotNull(associationKey, nameof(associationKey));
            NullGuard.NotNull(termsAgreedToAt, nameof(termsAgreedToAt));

            this.affiliate = affiliate;
            this.associationKey = associationKey;
            this.termsAgreedToAt = termsAgreedToAt;
            
            UserId = userId;
            IsSponsorship = isSponsorship;
        }
        
        public Affiliate Affiliate => affiliate ?? throw new InvalidOperationException();
        
        public Guid UserId { get; }
        
        public bool IsSponsorship { get; }
        
        public Maybe<NonEmptyString> AssociationKey => associationKey ?? throw new InvalidOperationException();

        public Maybe<UtcTime> TermsAgreedToAt => termsAgreedToAt ?? throw new InvalidOperationException();
    }
}
