/*
 * Builds PartnerInfo with an empty association key pattern, new sign-up sponsoring on, the default
 * store category, no logo and a fixed terms URI.
 */
using System;
using System.Text.RegularExpressions;
using AlviVel.Common.DataGeneration.Builders.Domain.Life;
using AlviVel.Common.Domain.Life;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Factories.Domain
{
    public static class PartnerInfoFactory
    {
        public static PartnerInfo Default => CreateBuilder().Build();

        /// <summary>
        /// Returns a new builder each call, so callers can override a single field before building.
        /// </summary>
        public static PartnerInfoBuilder CreateBuilder()
        {
            return new PartnerInfoBuilder()
                .WithAssociationKeyValidator(new Regex(""))
                .WithSponsorsNewSignUps(true)
                .WithStoreProductCategory(StoreProductCategory.Default)
                .WithLogoId(Maybe<Guid>.Nothing)
                .WithTermsAndConditions(new Uri("https://terms.example"));
        }
    }
}
