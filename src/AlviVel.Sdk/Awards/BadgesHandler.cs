/*
 * Works out a dog's progress through badge sequences when a trigger fires, then sends completed
 * badges to an awarder and every checked badge to a progress submitter. At construction each badge
 * sequence is paired with a strategy from the selector, and those strategies decide which
 * sequences respond to a trigger type. For each responding sequence, checking starts after the
 * last badge the dog already holds and walks forward until it reaches a badge that is not yet
 * complete. One progress calculator, built over the same selector, is used for every badge.
 */
namespace AlviVel.SDK.Awards
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using AlviVel.Common.Awards;
    using AlviVel.Common.Domain;
    using AlviVel.Common.Domain.Badges;
    using AlviVel.Common.Support;
    using AlviVel.Common.Time;
    using AlviVel.Maybe;
    using AlviVel.SDK.Awards.Strategies;

    public class BadgesHandler : IBadgesHandler
    {
        private readonly IStrategySelector<BadgeSequence, Progress> _strategySelector;
        private readonly IProgressCalculator<BadgeSequence, Progress> _progressCalculator;

        private readonly IBadgeAwarder _badgeAwarder;
        private readonly IBadgeInProgressSubmitter _badgeInProgressSubmitter;
        private readonly ITimeNow _timeNow;

        /// <summary>
        /// Filled once by UpdateBadgeSequences, so filtering by trigger reuses the stored
        /// strategies instead of asking the selector again on each call.
        /// </summary>
        private List<(BadgeSequence, AwardedStrategy<Progress>)> _badgeSequencesAndStrategies;

        public BadgesHandler(
            IEnumerable<BadgeSequence> badgeSequences,
            IStrategySelector<BadgeSequence, Progress> strategySelector,
            IBadgeAwarder badgeAwarder,
            IBadgeInProgressSubmitter badgeInProgressSubmitter,
            ITimeNow timeNow)
        {
            if (badgeSequences == null)
            {
                throw new ArgumentNullException(nameof(badgeSequences));
            }

            this._strategySelector = strategySelector ?? throw new ArgumentNullException(nameof(strategySelector));
            // Created here rather than injected, and it shares the selector passed in above.
            this._progressCalculator = new ProgressCalculator<BadgeSequence, Progress>(this._strategySelector);
            this._badgeAwarder = badgeAwarder ?? throw new ArgumentNullException(nameof(badgeAwarder));
            this._badgeInProgressSubmitter = badgeInProgressSubmitter ?? throw new ArgumentNullException(nameof(badgeInProgressSubmitter));
            this._timeNow = timeNow ?? throw new ArgumentNullException(nameof(timeNow));

            // Runs after the selector is assigned, because the pairing calls GetStrategy on it.
            this.UpdateBadgeSequences(badgeSequences);
        }
        
        public async Task HandleTriggerForDog(
            TriggerType triggerType, 
            Dog dog)
        {
            if (dog == null)
            {
                throw new ArgumentNullException(nameof(dog));
            }

            var badgesInProgress = new List<BadgeInProgress>();
            // Only sequences whose strategy responds to this trigger type are checked. If none
            // respond, the list stays empty and neither the awarder nor the submitter is called.
            var badgeSequencesForTrigger = this._badgeSequencesAndStrategies
                .Where(sas => sas.Item2.RespondsToTrigger(triggerType))
                .ToList();

            foreach (var badgeSequence in badgeSequencesForTrigger)
            {
                badgesInProgress.AddRange(await this.CheckProgressForBadgesInSequence(badgeSequence.Item1, dog));
            }

            // Awarding runs before submission. Both use the same list, so a completed badge is
            // awarded and also submitted as in progress.
            await this.AwardBadges(badgesInProgress, dog);
            await this.SubmitBadgesInProgress(badgesInProgress, dog);
        }

        public async Task<List<BadgeInProgress>> CheckProgressForBadgesInSequence(
            BadgeSequence badgeSequence,
            Dog dog)
        {
            if (badgeSequence == null)
            {
                throw new ArgumentNullException(nameof(badgeSequence));
            }

            if (dog == null)
            {
                throw new ArgumentNullException(nameof(dog));
            }

            var firstTimeAwardedSet = dog.AwardedBadges.FirstTimeAwardedSet();
            // LastAwarded looks only at the dog's first-time awards.
            Maybe<Badge> lastAwardedBadge = badgeSequence.LastAwarded(firstTimeAwardedSet);
            // For a sequence A, B, C with B last awarded, SkipWhile drops A and stops at B, then
            // Skip(1) drops B, leaving C. With nothing awarded, the whole sequence is checked.
            IEnumerable<Badge> badgesInSequenceToCheck = 
                lastAwardedBadge.HasValue
                ? badgeSequence.SkipWhile(b => !b.Equals(lastAwardedBadge.Value)).Skip(1)
                : badgeSequence;

            // This start time is when the last badge was first awarded, or when the dog was
            // created. Single throws if the set has no entry, or more than one entry, for that
            // badge.
            UtcTime mostRecentTime =
                lastAwardedBadge.HasValue
                ? firstTimeAwardedSet.Single(bo => bo.Value.Equals(lastAwardedBadge.Value)).Time
                : dog.Created.At;

            var badgesInProgress = new List<BadgeInProgress>();

            foreach (Badge badge in badgesInSequenceToCheck)
            {
                Progress progress = await this._progressCalculator.Calculate(badgeSequence, badge, dog);
                badgesInProgress.Add(new BadgeInProgress(badge, progress, mostRecentTime));
                
                // Stopping at the first incomplete badge means the result holds each newly
                // completed badge plus at most one unfinished one. Badges after it are not
                // calculated.
                if (!progress.IsComplete)
                {
                    break;
                }

                // A badge completed during this walk counts as earned now, so the next badge's
                // start time is the current UTC time.
                mostRecentTime = this._timeNow.UtcNow;
            }

            return badgesInProgress;
        }

        private async Task AwardBadges(
            IEnumerable<BadgeInProgress> allModifiedBadges,
            Dog dog)
        {
            // Only complete entries are awarded. The awarder is not called when nothing is
            // complete.
            List<Badge> badgesToBeAwarded = allModifiedBadges.Where(bip => bip.Progress.IsComplete).Select(bip => bip.Badge).ToList();

            if (badgesToBeAwarded.Any())
            {
                await this._badgeAwarder.Award(dog, badgesToBeAwarded);
            }
        }

        private async Task SubmitBadgesInProgress(
            IEnumerable<BadgeInProgress> allModifiedBadges,
            Dog dog)
        {
            // Materialised once, so the emptiness check and the submission see the same items.
            List<BadgeInProgress> modifiedBadges = allModifiedBadges.ToList();

            if (modifiedBadges.Any())
            {
                await this._badgeInProgressSubmitter.Submit(dog, modifiedBadges);
            }
        }

        private void UpdateBadgeSequences(IEnumerable<BadgeSequence> badgeSequences)
        {
            // Replaces the whole list. ToList runs GetStrategy right away, once for each sequence.
            this._badgeSequencesAndStrategies = badgeSequences
                .Select(s => (s, this._strategySelector.GetStrategy(s)))
                .ToList();
        }
    }
}
