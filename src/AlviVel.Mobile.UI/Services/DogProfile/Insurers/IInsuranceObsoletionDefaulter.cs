/*
 * Maps an optional Affiliations to an optional Affiliate, both carried as Maybe values.
 */
using AlviVel.Common.Domain.Life;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.Services.DogProfile.Insurers
{
    public interface IInsuranceObsoletionDefaulter
    {
        Maybe<Affiliate> DefaultIfObsolete(Maybe<Affiliations> maybeAffiliations);
    }
}
