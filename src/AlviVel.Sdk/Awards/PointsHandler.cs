/*
 * Awards points to a dog when a trigger fires. HandleTriggerForDog loads the dog's membership and
 * stops unless it exists and its state at the current UTC time allows earning. It then loads the
 * dog's stored points, reduces them to the effective transactions, and loads the default tariff.
 * Each tariff group is paired with its strategy, groups whose strategy ignores the trigger are
 * dropped, and every item of the remaining groups is calculated into candidate transactions. Only
 * candidates that the stored series counts as effective are handed to the points awarder, in one
 * batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Awards;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Domain.Life.Tariffs;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Maybe;

namespace AlviVel.SDK.Awards
{
    using Strategies;

    using AlviVel.Sdk;
    using Sdk.Parts;
    using AlviVel.Common.Domain.Life.PointsTransactions;

    public class PointsHandler : IPointsHandler
    {
        private readonly ITimeNow                                                             _timeNow;
        private readonly ITimeZoneNameConverter                                               _timeZoneNameConverter;
        private readonly IPlatformTimeZone                                                    _platformTimeZone;
        private readonly IStrategySelector<TariffGroup, IEnumerable<PointResult>>             _strategySelector;
        private readonly IPointsAwarder                                                       _pointsAwarder;
        private readonly IValvoLiodk                                                           _valvoLiodk;

        public PointsHandler(ITimeNow timeNow,
                             IPlatformTimeZone platformTimeZone,
                             ITimeZoneNameConverter timeZoneNameConverter,
                             IStrategySelector<TariffGroup, IEnumerable<PointResult>> strategySelector,
                             IPointsAwarder pointsAwarder,
                             IValvoLiodk valvoLiodk)
        {
            // Every dependency is required, so any null argument throws ArgumentNullException here
            // and the fields can be used later without checks.
            if (timeNow == null) throw new ArgumentNullException(nameof(timeNow), "[NullGuard] timeNow is null.");
            if (platformTimeZone == null) throw new ArgumentNullException(nameof(platformTimeZone), "[NullGuard] platformTimeZone is null.");
            if (timeZoneNameConverter == null) throw new ArgumentNullException(nameof(timeZoneNameConverter), "[NullGuard] timeZoneNameConverter is null.");
            if (strategySelector == null) throw new ArgumentNullException(nameof(strategySelector), "[NullGuard] strategySelector is null.");
            if (pointsAwarder == null) throw new ArgumentNullException(nameof(pointsAwarder), "[NullGuard] pointsAwarder is null.");
            if (valvoLiodk == null) throw new ArgumentNullException(nameof(valvoLiodk), "[NullGuard] valvoLiodk is null.");

            this._timeNow = timeNow;
            this._timeZoneNameConverter = timeZoneNameConverter;
            this._platformTimeZone = platformTimeZone;
            this._strategySelector = strategySelector;
            this._pointsAwarder = pointsAwarder;
            this._valvoLiodk = valvoLiodk;
        }

       public async Task HandleTriggerForDog(TriggerType triggerType, Dog dog)
        {
            if ( dog == null ) throw new ArgumentNullException(nameof(dog), "[NullGuard] dog is null.");

            // This domain part serves all three lookups below: membership, points and tariff.
            IDomainSdkPart AlviVelDomain = this._valvoLiodk.Domain;

            // Nothing when the dog has no membership reference; then no lookup is made and the
            // check below ends the call.
            Maybe<Guid> membershipId = dog.MembershipId.Select(m => m.Id);

            Maybe<Membership> membershipResult = (membershipId.HasValue) ?   await AlviVelDomain.Get<Membership>(membershipId.Value) :
                                                                            new Maybe<Membership>();

            if ( ! membershipResult.HasValue) return;
            // The membership state is taken at UtcNow, so a membership that cannot earn at this
            // instant ends the call with no award and no call to the awarder.
            if ( ! membershipResult.Value.StateAt(_timeNow.UtcNow).CanEarnPoints ) return;

            // The order of fetching is important, since we determine if a transaction is still effective as of its
            // transation time.  This will only consider currently present points-transactions and not transactions
            // that we are trying to award.

            Maybe<AlviVel.Common.Domain.Life.Points> result      = await AlviVelDomain.Get<AlviVel.Common.Domain.Life.Points>(dog.Id);
            PointsSeries              pointSeries = result.Value.PointsTransactions.EffectivePointsTransactions();

            // The tariff is always the default one; no tariff is chosen per dog here.
            Guid tariffId = DefaultTariffFactory.AlviVelDefaultTariffId;

            Maybe<Tariff> tariffResult = await AlviVelDomain.Get<Tariff>(tariffId);

            // If the default tariff is not found, nothing is calculated and the awarder is not
            // called.
            if ( tariffResult.HasValue)
            {
                Tariff             tariff          = tariffResult.Value;
                GoalAdjustableTariff tariffAdjustable = new GoalAdjustableTariff(tariff);

                // Each group's strategy is looked up once. For example, with groups A and B where
                // only A's strategy responds to triggerType, the list holds one (item, strategy A)
                // pair per item of A, and B's items are skipped.
                var strategyTargets = tariff.Groups
                                            .Select( tariffGroup => ( tariffGroup
                                                                    , _strategySelector.GetStrategy(tariffGroup)) )
                                            .Where( tariffInfo => tariffInfo.Item2.RespondsToTrigger(triggerType) )
                                            .SelectMany( tariffInfo => tariffInfo.Item1.Select( tariffItem => (tariffItem, tariffInfo.Item2) ) )
                                            .ToList();

                var pointsToBeAwarded = new List<PointsTransaction>();

                // Uses the dog's own time zone when its settings resolve one through the
                // converter, otherwise the platform time zone; it only sets the local date used
                // for goal adjustment.
                TimeZoneInfo versionedTimeZone = dog.Settings.TimeZoneInfo(_timeZoneNameConverter)
                                                            .OrElse(_platformTimeZone.PlatformTimeZone);

                foreach (var item in strategyTargets)
                {
                    // Calculate the points as of the date they are awarded (today).
                    IEnumerable<PointResult> points = await item.Item2.Calculate(dog, item.tariffItem.Target);
                    foreach (var p in points)
                    {
                        // The points amount comes from the goal-adjusted tariff, using the item,
                        // the dog's activity goal and today's local date. The strategy result
                        // supplies only the time range and transaction time. membershipId has a
                        // value here, because the method returned earlier when it had none.
                        var transaction = new PointsTransaction(
                                                membershipId.Value,
                                                tariffAdjustable.GetAdjustedPoints(item.tariffItem, dog.ActivityGoal, _timeNow.DateNow(versionedTimeZone)),
                                                p.TimeRange.Value,
                                                tariff.Id,
                                                item.tariffItem,
                                                true,
                                                Maybe<NonEmptyString>.Nothing,
                                                p.TransactionTime.Value);

                         // Candidates that the stored series does not count as effective are
                         // dropped before awarding.
                         if ( pointSeries.IsEffective(transaction)) 
                            pointsToBeAwarded.Add( transaction );
                    }
                }

                // pointsToBeAwarded should now be a list of PointsTransactions with:
                //  Points == 0 == meaning the trigger has nulled itself due to a previous point award.
                //  Points > 0 == award of points.
                //  Points < 0 == backdate to previous point award.

                await _pointsAwarder.Award(dog, pointsToBeAwarded);
            }
        }
        
    }
}
