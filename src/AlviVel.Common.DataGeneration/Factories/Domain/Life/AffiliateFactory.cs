/*
 * Builds Affiliate test values. CreateBuilder sets a new Guid, created and modified stamps from
 * the app at the current time, and Insurer kind. It also sets a display name and resource key of
 * "Default" and no partner info. Each public member starts from that builder and overrides the
 * kind, the display name and, for the custom variants, the partner info. AffiliationFactory uses
 * these affiliates.
 */
using System;
using System.Text.RegularExpressions;
using AlviVel.Common.DataGeneration.Builders.Domain.Life;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.DataGeneration.Factories.Support.Life;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.Support.Naming;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Factories.Domain.Life
{
    public static class AffiliateFactory
    {
        /// <summary>
        /// Keeps the default Insurer kind and replaces the display name with "&gt;".
        /// </summary>
        public static Affiliate Insurer =>
            CreateBuilder()
                .WithKind(AffiliateKind.Insurer)
                .WithDisplayName(new NonEmptyString(">"))
                .Build();

        /// <summary>
        /// Attaches partner info only when isPartner is true; otherwise it is Nothing. The partner
        /// info uses the same terms URI, default store category, empty pattern, no logo and true
        /// flag that PartnerInfoFactory's builder uses.
        /// </summary>
        public static Affiliate CustomInsurer(string name, bool isPartner) =>
            CreateBuilder()
                .WithKind(AffiliateKind.Insurer)
                .WithDisplayName(new NonEmptyString(name))
                .WithPartnerInfo(isPartner ? new PartnerInfo(new Uri("https://terms.example"),
                        StoreProductCategory.Default, new Regex(""), Maybe<Guid>.Nothing, true).ToMaybe() :
                    Maybe<PartnerInfo>.Nothing)
                .Build();

        /// <summary>
        /// Matches CustomInsurer, except that the kind is Vet.
        /// </summary>
        public static Affiliate CustomVet(string name, bool isPartner) =>
            CreateBuilder()
                .WithKind(AffiliateKind.Vet)
                .WithDisplayName(new NonEmptyString(name))
                .WithPartnerInfo(isPartner ? new PartnerInfo(new Uri("https://terms.example"),
                        StoreProductCategory.Default, new Regex(""), Maybe<Guid>.Nothing, true).ToMaybe() :
                    Maybe<PartnerInfo>.Nothing)
                .Build();

        /// <summary>
        /// Uses Vet kind with the display name "&lt;".
        /// </summary>
        public static Affiliate NonInsurer =>
            CreateBuilder()
                .WithKind(AffiliateKind.Vet)
                .WithDisplayName(new NonEmptyString("<"))
                .Build();

        /// <summary>
        /// Each call returns a new builder, so affiliates built from separate calls never share an
        /// Id.
        /// </summary>
        public static AffiliateBuilder CreateBuilder()
        {
            return new AffiliateBuilder()
                .WithId(Guid.NewGuid())
                .WithCreated(TraceableTimestampFactory.ByAppAtNow)
                .WithModified(TraceableTimestampFactory.ByAppAtNow)
                .WithKind(AffiliateKind.Insurer)
                .WithDisplayName(new NonEmptyString("Default"))
                .WithResourceKey(new IdentifierString("Default"))
                .WithPartnerInfo(Maybe<PartnerInfo>.Nothing);
        }
    }
}
