/*
 * Rebuilds a dog's AwardedBadges from stored badge change occurrences. The constructor gives the
 * base the table name, the AwardedBadges property name, the repository and the query creator.
 * Mutate fetches the dog's Badge occurrences through the base, keeps those whose value IsValid,
 * casts them and replaces the series.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using AlviVel.Common.Basic;
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Domain.ParameterSeries;
using AlviVel.Common.Extensions;
using AlviVel.Common.DataSync;
using AlviVel.Common.DataSync.Storage;
using AlviVel.Common.Storage;
using AlviVel.Common.Storage.Table;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.Mutator
{
    /// <summary>
    ///     Adds <see cref="Badge" /> occurrences to a <see cref="BadgeSeries" /> given a <see cref="DogBasic" /> parameter.
    /// </summary>
    public sealed class AwardedBadgesMutator : OccurrencesMutator<DogBasic>
    {
        /// <summary>
        /// The property name passed to the base is taken from the AwardedBadges lambda.
        /// </summary>
        public AwardedBadgesMutator(
            NonEmptyString tableName,
            ITabularReadableRepository<IOccurrenceEntity, IOccurrence<object>> occurrenceRepository,
            Func<NonEmptyString, Guid, PropertyName, ITableQuery> queryCreator)
            : base(tableName, DataSync.PropertyName.Create<DogBasic>(dog => dog.AwardedBadges), occurrenceRepository, queryCreator)
        {
        }

        /// <summary>
        ///     Sets a dog's <see cref="DogBasic.AwardedBadges" /> using a dog's valid <see cref="Badge" /> change occurrences.
        /// </summary>
        public override async Task Mutate([NotNull] DogBasic initial)
        {
            if (initial == null)
                throw new ArgumentNullException(nameof(initial));

            var occurrences = await GetOccurrences<Badge>(initial, QueryCreator);

            // Invalid badge occurrences are dropped before the series is built.
            var badgeOccurrences = occurrences
                .Where(o => o.Value.IsValid)
                .Select(o => o.CastValue());

            // Assigning a new series replaces any badges the dog already had; nothing is merged.
            initial.AwardedBadges = new BadgeSeries(badgeOccurrences);
        }
    }
}
