/*
 * Handles a dog's badge data: it reads and writes stored progress, keeps a queue of newly awarded
 * badges for each dog, and picks a formatter that matches the user's culture. GetInProgressFor
 * keeps only the visible sequences and flattens them with GetAllBadges into a lookup by badge id.
 * It then pairs each stored progress record with its badge from that lookup. UpdateInProgressFor
 * writes records to the dog's store partition, then publishes a change for the BadgesInProgress
 * property. EnqueueNewAwardedBadgesFor and DequeueNewAwardedBadgesFor share one queue keyed by dog
 * id, and the static helpers expose the hard-coded badge sequences.
 */
namespace AlviVel.Sdk.Parts
{
    using Common;
    using Common.Collections.MultiQueues;
    using Common.DataSync;
    using Common.DataSync.Storage;
    using Common.Domain;
    using Common.Domain.Badges;
    using Common.Domain.ParameterSeries;
    using Common.Enums;
    using Common.Logging;
    using Common.Shared.Monad;
    using Context;
    using Deprecated;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;

    public class BadgesSdkPart : SdkPart, IValvoLiodkBadgesPart
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Store partitioned by dog id, holding one BadgeProgress record per badge the dog has
        /// progress on.
        /// </summary>
        private readonly IPartitionedStore _partitionedStore;
        /// <summary>
        /// Queue keyed by dog id; badges written by EnqueueNewAwardedBadgesFor are read back by
        /// DequeueNewAwardedBadgesFor.
        /// </summary>
        private readonly IKeyedQueues<Guid, Badge> _newAwardedBadgeQueue;
        /// <summary>
        /// Builds a formatter for a given culture; GetBadgeFormatter calls it with either the
        /// user's culture or the current culture.
        /// </summary>
        private readonly Func<CultureInfo, BadgeFormatter> _badgeCultureFormatter;
        private readonly IApplicationContextHandler _contextHandler;

        public BadgesSdkPart(ILogger logger,
                             IPartitionedStore partitionedStore,
                             IKeyedQueues<Guid, Badge> newAwardedBadgeQueue,
                             Func<CultureInfo, BadgeFormatter> badgeCultureFormatter,
                             IApplicationContextHandler contextHandler)
        {
            // Every dependency is checked before any is assigned, so a null argument throws
            // ArgumentNullException and the object is never built.
            _ = logger ?? throw new ArgumentNullException(nameof(logger), "[NullGuard] logger is null.");
            _ = partitionedStore ?? throw new ArgumentNullException(nameof(partitionedStore), "[NullGuard] partitionedStore is null.");
            _ = newAwardedBadgeQueue ?? throw new ArgumentNullException(nameof(newAwardedBadgeQueue), "[NullGuard] newAwardedBadgeQueue is null.");
            _ = badgeCultureFormatter ?? throw new ArgumentNullException(nameof(badgeCultureFormatter), "[NullGuard] badgeCultureFormatter is null.");
            _ = contextHandler ?? throw new ArgumentNullException(nameof(contextHandler), "[NullGuard] contextHandler is null.");

            _logger = logger;
            _partitionedStore = partitionedStore;
            _newAwardedBadgeQueue = newAwardedBadgeQueue;
            _badgeCultureFormatter = badgeCultureFormatter;
            _contextHandler = contextHandler;
        }

        public async Task<BadgeInProgressSeries> GetInProgressFor(Dog dog, IEnumerable<BadgeSequence> allBadgesSequences)
        {
            _ = dog ?? throw new ArgumentNullException(nameof(dog), "[NullGuard] dog is null.");
            _ = allBadgesSequences ?? throw new ArgumentNullException(nameof(allBadgesSequences), "[NullGuard] allBadgesSequences is null.");

            // Only sequences with ProgressVisible supply badges, so stored progress for badges in
            // hidden sequences is left out of the result.
            var badgesInProgress = allBadgesSequences.Where(b => b.ProgressVisible);
            // ToDictionary throws ArgumentException if two visible sequences contain a badge with
            // the same id.
            var allBadgeLookup = GetAllBadges(badgesInProgress).ToDictionary(b => b.Id, b => b);

            // Get stored progress and make sure that all badge ids are current
            var badgeProgresses = await _partitionedStore.GetPartition<BadgeProgress>(dog.Id);
            // Ids are filtered against the lookup before BadgeFromId runs, so stored records for
            // badges that are not current are skipped instead of throwing. For example, stored ids
            // A, B and C with a lookup holding A and C give two entries.
            var dogBadgeProgresses = badgeProgresses.Where(storeBadge => allBadgeLookup.ContainsKey(storeBadge.Id)).Select(bp => new BadgeInProgress(BadgeFromId(bp.Id, allBadgeLookup), bp.Progress, bp.ProgressStartedAt));
            // Each entry becomes an occurrence in the time series; an empty partition gives an
            // empty series.
            var badgeInProgressSeries = new BadgeInProgressSeries(new Common.Collections.TimeSeries<BadgeInProgress, Common.Support.Occurrence<BadgeInProgress>>(dogBadgeProgresses.Select(b => b.AsOccurrence())));

            return badgeInProgressSeries ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<AlviVel.Common.Domain.ParameterSeries.BadgeInProgressSeries> AlviVel.Sdk.Parts.BadgesSdkPart::GetInProgressFor(AlviVel.Common.Domain.Dog,System.Collections.Generic.IEnumerable`1<AlviVel.Common.Domain.Badges.BadgeSequence>)' is null.");
        }

        public async Task<Result> UpdateInProgressFor(Dog dog, IEnumerable<BadgeInProgress> badgesInProgress)
        {
            _ = dog ?? throw new ArgumentNullException(nameof(dog), "[NullGuard] dog is null.");
            _ = badgesInProgress ?? throw new ArgumentNullException(nameof(badgesInProgress), "[NullGuard] badgesInProgress is null.");

            _logger.Log(LogEntry.Debug(this, LogData.Create("Updating badges in progress for dog:", dog)));

            // Each incoming BadgeInProgress is turned into a storable BadgeProgress record, which
            // is then written under the dog's id.
            var badgeProgressesToStore = badgesInProgress.Select(badgeInProgress => new BadgeProgress(badgeInProgress));
            await _partitionedStore.PutRange(dog.Id, badgeProgressesToStore);

            // The notification is published only after PutRange has been awaited, so it follows
            // the write. The name comes from the BadgesInProgress property of DogBadgesInProgress.
            var badgesInProgressName = PropertyName.Create<DogBadgesInProgress>(e => e.BadgesInProgress);
            SubscriptionAggregation.Publish(dog, badgesInProgressName);

            // The result is always a success; an error from the store comes out as an exception,
            // not as a failed Result.
            return new Result(true) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<AlviVel.Common.Shared.Monad.Result> AlviVel.Sdk.Parts.BadgesSdkPart::UpdateInProgressFor(AlviVel.Common.Domain.Dog,System.Collections.Generic.IEnumerable`1<AlviVel.Common.Domain.Badges.BadgeInProgress>)' is null.");
        }

        public async Task<BadgeFormatter> GetBadgeFormatter()
        {
            // Perform runs the lambda against the current user, so the formatter uses that user's
            // culture setting.
            var userResult = await _contextHandler.Perform<BadgeFormatter>(user => Task.FromResult(_badgeCultureFormatter(user.Settings.Culture)));
            // If Perform does not succeed, the formatter falls back to the thread's
            // CurrentCulture.
            var result = userResult.Succeeded ? userResult.Data.Value : _badgeCultureFormatter(CultureInfo.CurrentCulture);
            return result ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<AlviVel.Common.Domain.Badges.BadgeFormatter> AlviVel.Sdk.Parts.BadgesSdkPart::GetBadgeFormatter()' is null.");
        }

        public static IEnumerable<BadgeSequence> GetAllBadgeSequences()
        {
            return HardCodedBadgeSequences.AllBadgeSequences() ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.IEnumerable`1<AlviVel.Common.Domain.Badges.BadgeSequence> AlviVel.Sdk.Parts.BadgesSdkPart::GetAllBadgeSequences()' is null.");
        }

        public static IEnumerable<Badge> GetAllBadges(IEnumerable<BadgeSequence> sequences)
        {
            _ = sequences ?? throw new ArgumentNullException(nameof(sequences), "[NullGuard] sequences is null.");

            // Each sequence is enumerated as its badges, and the results are joined in sequence
            // order into one flat list.
            return sequences.SelectMany(s => s as IEnumerable<Badge>) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.IEnumerable`1<AlviVel.Common.Domain.Badges.Badge> AlviVel.Sdk.Parts.BadgesSdkPart::GetAllBadges(System.Collections.Generic.IEnumerable`1<AlviVel.Common.Domain.Badges.BadgeSequence>)' is null.");
        }

        /// <summary>
        /// Keeps the sequences whose progress is measured by Distance or by DistanceOverTimePeriod.
        /// </summary>
        public static IEnumerable<BadgeSequence> GetDistanceBadgeSequences()
            => GetAllBadgeSequences().Where(b => b.ProgressStrategyType == ProgressStrategyType.Distance || b.ProgressStrategyType == ProgressStrategyType.DistanceOverTimePeriod) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.IEnumerable`1<AlviVel.Common.Domain.Badges.BadgeSequence> AlviVel.Sdk.Parts.BadgesSdkPart::GetDistanceBadgeSequences()' is null.");

        public void EnqueueNewAwardedBadgesFor(Dog dog, IEnumerable<Badge> badges)
        {
            _ = dog ?? throw new ArgumentNullException(nameof(dog), "[NullGuard] dog is null.");
            _ = badges ?? throw new ArgumentNullException(nameof(badges), "[NullGuard] badges is null.");

            // Appends the badges to the queue under dog.Id for a later call to
            // DequeueNewAwardedBadgesFor.
            _newAwardedBadgeQueue.EnqueueMultipleFor(dog.Id, badges);
        }

        public IEnumerable<Badge> DequeueNewAwardedBadgesFor(Dog dog)
        {
            _ = dog ?? throw new ArgumentNullException(nameof(dog), "[NullGuard] dog is null.");

            // Returns the badges queued under dog.Id by EnqueueNewAwardedBadgesFor.
            return _newAwardedBadgeQueue.DequeueAllFor(dog.Id) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.IEnumerable`1<AlviVel.Common.Domain.Badges.Badge> AlviVel.Sdk.Parts.BadgesSdkPart::DequeueNewAwardedBadgesFor(AlviVel.Common.Domain.Dog)' is null.");
        }

        /// <summary>
        /// An unknown id throws KeyNotFoundException naming the id, rather than returning null.
        /// </summary>
        static private Badge BadgeFromId(Guid id, IDictionary<Guid, Badge> allBadgeLookup)
            => allBadgeLookup.TryGetValue(id, out var b) ? b : throw new KeyNotFoundException($"Badge Id ({id}) not found in current set of badges.");
    }
}
