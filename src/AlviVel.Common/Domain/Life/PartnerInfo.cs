/*
 * Holds the fixed settings for one partner: an optional terms and conditions link, the store
 * product category, an optional regular expression for checking association keys, an optional logo
 * id and whether the partner sponsors new sign-ups. A constructor sets every value once and the
 * properties only read them back. The shorter constructor chains to the full one with Nothing for
 * both the link and the validator.
 */
using System;
using System.Text.RegularExpressions;
using JetBrains.Annotations;
using AlviVel.Maybe;

namespace AlviVel.Common.Domain.Life
{
    public class PartnerInfo
    {
        /// <summary>
        /// Optional values are held as Maybe, so absence is a Nothing value rather than null, and
        /// the properties below return these fields exactly as they were given.
        /// </summary>
        private readonly Maybe<Uri> _termsAndConditions;
        private readonly StoreProductCategory _storeProductCategory;
        private readonly Maybe<Regex> _associationKeyValidator;
        private readonly Maybe<Guid> _logoId;

        public PartnerInfo(Maybe<Uri> termsAndConditions, [NotNull] StoreProductCategory storeProductCategory, Maybe<Regex> associationKeyValidator, Maybe<Guid> logoId, [NotNull]bool sponsorsNewSignUps)
        {
            _termsAndConditions = termsAndConditions;
            _storeProductCategory = storeProductCategory;
            _associationKeyValidator = associationKeyValidator;
            SponsorsNewSignUps = sponsorsNewSignUps;
            _logoId = logoId;
        }

        /// <summary>
        /// A partner with no terms and conditions link and no association key check.
        /// </summary>
        public PartnerInfo([NotNull] StoreProductCategory storeProductCategory, Maybe<Guid> logoId, bool sponsorsNewSignUps)
            : this(Maybe<Uri>.Nothing, storeProductCategory, Maybe<Regex>.Nothing, logoId, sponsorsNewSignUps)
        {
        }

        [NotNull]
        public Maybe<Uri> TermsAndConditions => _termsAndConditions;

        [NotNull]
        public StoreProductCategory StoreProductCategory => _storeProductCategory;

        [NotNull]
        public Maybe<Regex> AssociationKeyValidator => _associationKeyValidator;

        [NotNull]
        public Maybe<Guid> LogoId => _logoId;

        [NotNull]
        public bool SponsorsNewSignUps { get; }
    }
}
