/*
 * Builds Affiliation test values. Each one pairs an affiliate from AffiliateFactory with an
 * optional key, an optional time, a new Guid and a flag.
 */
using System;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Domain.ParameterSeries;
using AlviVel.Common.DataGeneration.Factories.Support;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Factories.Domain.Life
{
    public static class AffiliationFactory
    {
        /// <summary>
        /// Takes an insurer affiliate with no key or time and a false flag.
        /// </summary>
        public static Affiliation Insurance => new Affiliation(
            AffiliateFactory.Insurer, Maybe<NonEmptyString>.Nothing, Maybe<UtcTime>.Nothing,
            Guid.NewGuid(), false);

        public static Affiliation NotInsurance => new Affiliation(
            AffiliateFactory.NonInsurer, Maybe<NonEmptyString>.Nothing, Maybe<UtcTime>.Nothing,
            Guid.NewGuid(), false);

        /// <summary>
        /// Takes a partnered insurer with key "Key123", the current time and a true flag.
        /// </summary>
        public static Affiliation InsuranceSponsor => new Affiliation(
            AffiliateFactory.CustomInsurer("CustomInsurerPartner", true),
            new NonEmptyString("Key123").ToMaybe(),
            UtcTimeFactory.Now.ToMaybe(), Guid.NewGuid(), true);

        /// <summary>
        /// Also builds its affiliate through CustomInsurer, so the kind is Insurer. It differs from
        /// InsuranceSponsor only in the display name.
        /// </summary>
        public static Affiliation NonInsuranceSponsor => new Affiliation(
            AffiliateFactory.CustomInsurer("CustomNonInsurerPartner", true),
            new NonEmptyString("Key123").ToMaybe(),
            UtcTimeFactory.Now.ToMaybe(), Guid.NewGuid(), true);
    }
}
