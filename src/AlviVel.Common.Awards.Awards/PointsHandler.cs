/*
 * Works out and awards points for a dog when a trigger fires. HandleTriggerForDog needs a
 * membership, the dog's points record and the default tariff, and returns early without awarding
 * if any of them is missing. It pairs every line item in the tariff groups whose strategy responds
 * to the trigger with that strategy. It builds one transaction per result, keeps those the
 * existing points series says are effective, and awards them. For activity-created triggers it
 * then raises FetchInducedPointsCalculationUpdate with the change in total points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Awards.Awards.Services;
using AlviVel.Common.Awards.Awards.Strategies;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Life.PointsTransactions;
using AlviVel.Common.Domain.Life.Tariffs;
using AlviVel.Common.Extensions;
using AlviVel.Common.Identification;
using AlviVel.Common.Logging;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Maybe;

namespace AlviVel.Common.Awards.Awards
{
    public class PointsHandler : IPointsHandler
    {
        /// <summary>
        /// Raised only through ForceInvoke. Subscribers receive a point count and a dog ID.
        /// </summary>
        public event EventHandler<PointsCalculationEventArgs> FetchInducedPointsCalculationUpdate;
        
        private readonly ITimeNow _timeNow;
        private readonly ITimeZoneNameConverter _timeZoneNameConverter;
        private readonly IPlatformTimeZone _platformTimeZone;
        private readonly IStrategySelector<TariffGroup, IEnumerable<PointResult>> _strategySelector;
        private readonly IPointsAwarder _pointsAwarder;
        private readonly ILogger _logger;
        private readonly IAlviVelLifeRetrievalService _lifeRetrievalService;
        private readonly IMembershipProvider _membershipService;

        public PointsHandler(ITimeNow timeNow, IPlatformTimeZone platformTimeZone, ITimeZoneNameConverter timeZoneNameConverter, IStrategySelector<TariffGroup, IEnumerable<PointResult>> strategySelector, IPointsAwarder pointsAwarder, ILogger logger, IAlviVelLifeRetrievalService lifeRetrievalService, IMembershipProvider membershipService)
        {
            _timeNow = timeNow;
            _timeZoneNameConverter = timeZoneNameConverter;
            _platformTimeZone = platformTimeZone;
            _strategySelector = strategySelector;
            _pointsAwarder = pointsAwarder;
            _logger = logger;
            _lifeRetrievalService = lifeRetrievalService;
            _membershipService = membershipService;
        }

        /// <summary>
        /// This method is public, so callers can raise the event with any number. When there are no
        /// subscribers it does nothing.
        /// </summary>
        public void ForceInvoke(int number, Id<Dog> dog)
        {
            FetchInducedPointsCalculationUpdate?.Invoke(this, new PointsCalculationEventArgs(number, dog));
        }

        public async Task HandleTriggerForDog(TriggerType triggerType, Dog dog)
        {
            var membershipResult = await _membershipService.GetMembership(new Id<Dog>(dog.Id));
            // A failed membership lookup, or one that returns no membership, ends the call without
            // logging, unlike the two lookups that follow.
            if (membershipResult.Failed || !membershipResult.Data.Value.HasValue)
            {
                return;
            }

            var maybePoints = await _lifeRetrievalService.GetPoints(dog.Id);
            if (!maybePoints.HasValue)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create("Could not get points value for dog with ID", dog.Id)));
                return;
            }
            
            // This series of effective transactions is the filter that each new transaction is
            // checked against below.
            PointsSeries pointsSeries = maybePoints.Value.PointsTransactions.EffectivePointsTransactions();

            // The same default tariff ID is used for every dog.
            Guid tariffId = DefaultTariffFactory.AlviVelDefaultTariffId;
            var maybeTariff = await _lifeRetrievalService.GetTariff(tariffId);
            if (!maybeTariff.HasValue)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create("Could not get tariff for tariff ID and dog ID", tariffId, dog.Id)));
                return;
            }

            var tariff = maybeTariff.Value;

            var lineItemsAndStrategies = GetLineItemsAndStrategies(tariff, triggerType);

            var goalTariff = new GoalAdjustableTariff(tariff);

            var allAwardablePoints = new List<PointsTransaction>();

            // Uses the time zone from the dog's settings, falling back to the platform time zone
            // when the settings give none. It sets the date used to adjust points.
            var dogTimezoneInfo = dog.Settings.TimeZoneInfo(_timeZoneNameConverter).OrElse(_platformTimeZone.PlatformTimeZone);
            
            foreach (var (tariffItem, responder) in lineItemsAndStrategies)
            {
                // The strategy is called once per line item, with that item's target.
                var pointsResults = await responder.Calculate(dog, tariffItem.Target);

                foreach (var pointsResult in pointsResults)
                {
                    // The amount depends only on the line item, the dog's activity goal and
                    // today's date in the dog's time zone. Every result for one item therefore
                    // gets the same amount; only the time range and transaction time come from the
                    // result.
                    var pointsTransaction = new PointsTransaction(membershipResult.Data.Value.Value.Id.AsGuid, goalTariff.GetAdjustedPoints(tariffItem, dog.ActivityGoal, _timeNow.DateNow(dogTimezoneInfo)), 
                        pointsResult.TimeRange.Value, tariff.Id, tariffItem, true, Maybe<NonEmptyString>.Nothing, pointsResult.TransactionTime.Value);
                    if (pointsSeries.IsEffective(pointsTransaction))
                    {
                        allAwardablePoints.Add(pointsTransaction);
                    }
                    else
                    {
                        _logger.Log(LogEntry.Debug(this, LogData.Create("Points transaction not effective", pointsTransaction)));
                    }
                }
            }

            // Award is called even when no transaction was effective, in which case the list is
            // empty.
            await _pointsAwarder.Award(dog, allAwardablePoints);
            
            if (triggerType == TriggerType.ActivityCreated)
            {
                var orgPoints = maybePoints.Value;
                // The difference is found by adding the awarded transactions, stamped with the
                // current time, to the original series. Example: if TotalPoints goes from 120 to
                // 150, the event carries 30.
                var newPoints = orgPoints.WithUpdatesPointsSeries(new PointsSeries(pointsSeries.AddRange(allAwardablePoints.Select(pt => new Occurrence<PointsTransaction>(_timeNow.UtcNow, pt)))));
                
                ForceInvoke(newPoints.TotalPoints - orgPoints.TotalPoints, dog.Id.ToId<Dog>());    
            }
        }

        /// <summary>
        /// Finds each group's strategy and keeps the groups that respond to the trigger. It then
        /// flattens them into one pair per line item, so a group with three items gives three pairs
        /// that share one strategy.
        /// </summary>
        private List<(TariffLineItem, AwardedStrategy<IEnumerable<PointResult>>)> GetLineItemsAndStrategies(Tariff tariff, TriggerType triggerType)
        {
            return tariff.Groups.Select(tariffGroup => (tariffGroup, _strategySelector.GetStrategy(tariffGroup))).Where(tariffInfo => tariffInfo.Item2.RespondsToTrigger(triggerType)).SelectMany(tariffInfo => tariffInfo.tariffGroup.Select(tariffItem => (tariffItem, tariffInfo.Item2))).ToList();
        }
    }
}
