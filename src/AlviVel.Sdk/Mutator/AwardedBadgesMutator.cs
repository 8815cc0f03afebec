/*
 * Fills a dog's awarded-badge series from stored occurrences. Mutate fetches Badge occurrences
 * through the base query creator, casts each value, and replaces AwardedBadges with the valid
 * ones.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Basic;
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Domain.ParameterSeries;
using AlviVel.Common.Extensions;
using AlviVel.Common.Mutator;
using AlviVel.Common.Support;

namespace AlviVel.Sdk.Mutator
{

    public sealed class AwardedBadgesMutator : OccurrencesMutator<DogBasic>
    {
        public override async Task Mutate(DogBasic initial)
        {
            if(initial == null)
                throw new ArgumentNullException(nameof(initial));
            var badges = await GetOccurrences<Badge>(initial, QueryCreator);
            // Invalid badges are dropped silently rather than failing the whole mutation.
            var occurrences = badges.Select(o => o.CastValue()).Where(o => o.Value.IsValid);
            initial.AwardedBadges = new BadgeSeries(occurrences);
        }
    }
}
