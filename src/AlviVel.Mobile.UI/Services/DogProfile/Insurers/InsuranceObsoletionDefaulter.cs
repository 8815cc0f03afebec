/*
 * Returns the hardcoded "other insurer not on the list" entry when the stored insurer is obsolete.
 * It returns Nothing when affiliations or insurance are absent, or when the insurer is current.
 */
using System.Linq;
using AlviVel.Common.Domain.Life;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.Services.DogProfile.Insurers
{
    public class InsuranceObsoletionDefaulter : IInsuranceObsoletionDefaulter
    {
        public Maybe<Affiliate> DefaultIfObsolete(
            Maybe<Affiliations> maybeAffiliations)
        {
            if (maybeAffiliations.HasValue)
            {
                if (maybeAffiliations.Value.Insurance.HasValue)
                {
                    if (maybeAffiliations.Value.Insurance.Value.Affiliate.IsObsolete)
                    {
                        // Single throws unless exactly one hardcoded insurer carries that id.
                        return HardcodedAffiliates.Insurers.Single(i => i.Id == HardcodedAffiliates.OtherInsurerNotOnTheList.Value.Id).ToMaybe();
                    }
                }
            }
            
            return Maybe<Affiliate>.Nothing;
        }
    }
}
