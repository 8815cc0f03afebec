/*
 * Works out a dog's badge progress after a trigger and passes the results on. The constructor
 * pairs each badge sequence with its strategy once. HandleTriggerForDog keeps the sequences whose
 * strategy responds to the trigger and walks each one from the badge after the dog's last awarded
 * badge. It records a BadgeInProgress for every badge it checks, stopping at the first incomplete
 * one. Completed entries are awarded first, and then every collected entry, complete or not, is
 * submitted as in progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Awards.Awards.Strategies;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Domain.ParameterSeries;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Common.Awards.Awards
{
    public class BadgesHandler : IBadgesHandler
    {
        private readonly IStrategySelector<BadgeSequence, Progress> _strategySelector;
        private readonly IProgressCalculator<BadgeSequence, Progress> _progressCalculator;
        private readonly IBadgeAwarder _badgeAwarder;
        private readonly IBadgeInProgressSubmitter _badgeInProgressSubmitter;
        private readonly ITimeNow _timeNow;

        /// <summary>
        /// Filled once by UpdateBadgeSequences from the constructor, so the strategy for each
        /// sequence is looked up once rather than on every trigger.
        /// </summary>
        private List<(BadgeSequence, AwardedStrategy<Progress>)> _badgeSequencesAndStrategies;

        public BadgesHandler(IEnumerable<BadgeSequence> badgeSequences, IStrategySelector<BadgeSequence, Progress> strategySelector, IBadgeAwarder badgeAwarder, IBadgeInProgressSubmitter badgeInProgressSubmitter, ITimeNow timeNow)
        {
            _strategySelector = strategySelector;
            // Shares the same selector, so Calculate looks the strategy up again for every badge
            // it checks.
            _progressCalculator = new ProgressCalculator<BadgeSequence, Progress>(_strategySelector);
            _badgeAwarder = badgeAwarder;
            _badgeInProgressSubmitter = badgeInProgressSubmitter;
            _timeNow = timeNow;
            UpdateBadgeSequences(badgeSequences);
        }

        public async Task HandleTriggerForDog(TriggerType triggerType, Dog dog)
        {
            var newProgressCandidates =
                _badgeSequencesAndStrategies.Where(sas => sas.Item2.RespondsToTrigger(triggerType)).ToList();

            var allModifiedBadges = new List<BadgeInProgress>();

            foreach (var (badgeSequence, _) in newProgressCandidates)
            {
                var modifiedBadges = await CheckProgressForBadgesInSequence(badgeSequence, dog);
                allModifiedBadges.AddRange(modifiedBadges);
            }
            
            // When no sequence responds, or none has badges left, nothing is awarded or submitted.
            if (allModifiedBadges.Any())
            {
                // Awarding happens before submitting. The submitted list also includes the entries
                // just awarded.
                await AwardBadges(allModifiedBadges, dog);
                await SubmitBadgesInProgress(allModifiedBadges, dog);
            }
        }

        public async Task<List<BadgeInProgress>> CheckProgressForBadgesInSequence(BadgeSequence badgeSequence, Dog dog)
        {
            var badgeSeries = dog.AwardedBadges.FirstTimeAwardedSet();
            Maybe<Badge> lastAwardedBadge = badgeSequence.LastAwarded(badgeSeries);

            // Example: for a sequence A, B, C where B was the last badge awarded, SkipWhile drops
            // A and Skip(1) drops B, leaving only C. With no badge awarded, the whole sequence is
            // used. If the final badge was awarded, nothing remains and an empty list is returned.
            IEnumerable<Badge> remainingBadgesUngreedy = !lastAwardedBadge.HasValue 
                ? badgeSequence
                : badgeSequence.SkipWhile(b => !b.Equals(lastAwardedBadge.Value)).Skip(1);
            
            // Progress toward the next badge is counted from the time the last badge was awarded,
            // or from when the dog was created if none was. Single throws unless exactly one entry
            // matches the last awarded badge.
            UtcTime startedWorkingTowards = lastAwardedBadge.HasValue ? badgeSeries.Single(bo => bo.Value.Equals(lastAwardedBadge.Value)).Time : dog.Created.At;

            var modifiedBadges = new List<BadgeInProgress>();

            foreach (Badge badge in remainingBadgesUngreedy)
            {
                Progress progress = await _progressCalculator.Calculate(badgeSequence, badge, dog);
                var badgeInProgress = new BadgeInProgress(badge, progress, startedWorkingTowards);
                modifiedBadges.Add(badgeInProgress);

                // The incomplete badge has already been added, so the list holds any completed
                // badges followed by at most one incomplete badge.
                if (!progress.IsComplete)
                {
                    break;
                }

                // When several badges complete in one pass, only the first starts from the earlier
                // time; each later badge starts from the current time.
                startedWorkingTowards = _timeNow.UtcNow;
            }
            return modifiedBadges;
        }

        private async Task AwardBadges(IEnumerable<BadgeInProgress> allModifiedBadges, Dog dog)
        {
            // Only entries whose progress is complete become awarded badges.
            List<Badge> awardedBadges = allModifiedBadges.Where(bip => bip.Progress.IsComplete).Select(bip => bip.Badge).ToList();
            
            if (awardedBadges.Any())
            {
                await _badgeAwarder.Award(dog, awardedBadges);
            }
        }

        private async Task SubmitBadgesInProgress(IEnumerable<BadgeInProgress> allModifiedBadges, Dog dog)
        {
            List<BadgeInProgress> badgesInProgress = allModifiedBadges.ToList();
            
            // When reached from HandleTriggerForDog, the list is never empty, because the caller
            // checks first.
            if (badgesInProgress.Any())
            {
                await _badgeInProgressSubmitter.Submit(dog, badgesInProgress);
            }
        }

        private void UpdateBadgeSequences(IEnumerable<BadgeSequence> badgeSequences)
        {
            _badgeSequencesAndStrategies = badgeSequences.Select(s =>(s, _strategySelector.GetStrategy(s))).ToList();
        }
    }
}
