/*
 * Decides whether a new points transaction moves its owner into a new tier. It loads the
 * transactions already stored for the same parent and property and totals them with and without
 * the new one. It then looks up the tiers crossed between the two totals and returns the id of the
 * highest such tier, or empty when none is crossed.
 */
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using AlviVel.Common.DataSync.Records;
using AlviVel.Common.DataSync.Storage;
using AlviVel.Common.Domain.Life.PointsTransactions;
using AlviVel.Common.Domain.Life.Tiers;
using AlviVel.Common.Extensions;
using AlviVel.Common.Identification;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Common.NullGuard;
using AlviVel.Common.Storage;
using AlviVel.Common.Storage.Table;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Maybe;

namespace AlviVel.Common.DataSync.Services
{
    public class TierChangeChecker : ITierChangeChecker
    {
        private readonly ITabularReadableRepository<IOccurrenceEntity, IOccurrence<object>> _repository;
        private readonly ITableQueryGenerator _queryGenerator;
        private readonly IAsyncReadableRepository<Tier> _tierRepository;
        private readonly IPointsTotaller _pointsTotaller;

        public TierChangeChecker(
            [NotNull] ITabularReadableRepository<IOccurrenceEntity, IOccurrence<object>> repository,
            [NotNull] ITableQueryGenerator queryGenerator,
            [NotNull] IAsyncReadableRepository<Tier> tierRepository,
            [NotNull] IPointsTotaller pointsTotaller)
        {
            _repository = repository;
            _queryGenerator = queryGenerator;
            _tierRepository = tierRepository;
            _pointsTotaller = pointsTotaller;
        }

        public async Task<Maybe<Id<Tier>>> CheckForTierChange(
            [NotNull] IOccurrenceRecord<PointsTransaction> occurrenceRecord)
        {
            // The partition query selects stored occurrences by parent alias, parent id and
            // property name, so only transactions of the same series are totalled.
            var query = _queryGenerator.GeneratePartitionQuery(
                new NonEmptyString(occurrenceRecord.ParentQualifier.FullAlias), occurrenceRecord.ParentId,
                occurrenceRecord.PropertyName);
            var pointsTransaction = occurrenceRecord.Data.CastValue<PointsTransaction>();
            var existingPointsTransactions = await _repository.Where(query);
            var pointsSeries = new PointsSeries(existingPointsTransactions.Select(
                occ => occ.CastValue<PointsTransaction>()));
            var totalPoints = _pointsTotaller.CalculateTotalPoints(pointsSeries);

            // The tier filter below needs the new total to exceed the old one, so a zero or
            // negative transaction yields no tier.
            var newPointsSeries =
                new PointsSeries(pointsSeries.AddEntry(pointsTransaction));
            var newTotalPoints = _pointsTotaller.CalculateTotalPoints(newPointsSeries);

            // Takes the highest tier whose threshold is above the current total and reached by the
            // new total.
            var nextTier =
                (await _tierRepository.Where(tier => tier.Threshold > totalPoints && tier.Threshold <= newTotalPoints))
                .OrderByDescending(tier => tier.Threshold).FirstMaybe();

            // With an old total of 90, a new total of 130 and thresholds of 100, 120 and 150, the
            // query keeps 100 and 120, and the descending order picks 120; the threshold check
            // here holds for any tier the query kept.
            return nextTier.Select(
                tier =>
                {
                    return (newTotalPoints >= tier.Threshold)
                        .Then(() => tier.Id.ToId<Tier>());
                });
        }
    }
}
