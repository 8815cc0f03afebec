/*
 * Builds PartnerInfo fluently: each With method stores one value and returns this, and Build
 * passes the five stored values to the PartnerInfo constructor; the result can be wrapped and
 * given to AffiliateBuilder.WithPartnerInfo.
 */
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Evolution;
using AlviVel.Maybe;
using System;
using System.Text.RegularExpressions;


namespace AlviVel.Common.DataGeneration.Builders.Domain.Life
{
    public class PartnerInfoBuilder : IBuilder<PartnerInfo>
    {
        /// <summary>
        /// Uri and Regex are reference types, so if they are not set they reach the constructor as
        /// null.
        /// </summary>
        private Uri _termsAndConditions;
        private StoreProductCategory _storeProductCategory;
        /// <summary>
        /// The Regex is stored by reference, so the caller and the built PartnerInfo share the same
        /// instance.
        /// </summary>
        private Regex _associationKeyValidator;
        private Maybe<Guid> _logoId;
        private bool _sponsorsNewSignUps;

        public PartnerInfoBuilder WithTermsAndConditions(Uri termsAndConditions)
        {
            _termsAndConditions = termsAndConditions;
            return this;
        }

        public PartnerInfoBuilder WithStoreProductCategory(StoreProductCategory storeProductCategory)
        {
            _storeProductCategory = storeProductCategory;
            return this;
        }

        public PartnerInfoBuilder WithAssociationKeyValidator(Regex associationKeyValidator)
        {
            _associationKeyValidator = associationKeyValidator;
            return this;
        }

        public PartnerInfoBuilder WithLogoId(Maybe<Guid> logoId)
        {
            _logoId = logoId;
            return this;
        }

        public PartnerInfoBuilder WithSponsorsNewSignUps(bool sponsorsNewSignUps)
        {
            _sponsorsNewSignUps = sponsorsNewSignUps;
            return this;
        }

        /// <summary>
        /// Every call creates a new PartnerInfo from the current fields.
        /// </summary>
        public PartnerInfo Build()
            => new PartnerInfo(_termsAndConditions, _storeProductCategory, _associationKeyValidator, _logoId,
                _sponsorsNewSignUps);
    }
}
