/*
 * Presentation model for one badge, built in one of three ways: awarded without a date, awarded
 * with an achievement date and a date formatter, or in progress with a progress value and text for
 * the remaining progress. Each of these paths fills Title and Description through the supplied
 * formatter. The parameterless constructor leaves DomainBadge null, and IsInvalid reports that.
 */
using AlviVel.Common.Awards;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models;
using Dog = AlviVel.Common.Domain.Dog;
using AlviVel.Mobile.Services.Localize.Time;

namespace AlviVel.Mobile.ViewModels
{
    public class BadgeViewModel
    {
        private readonly ILocalisedDateTimeProvider _dateTimeProvider;

        public BadgeViewModel()
        {
        }

        /// <summary>
        /// Marks the badge as awarded but sets no date provider, so DateAchievedText stays empty.
        /// </summary>
        public BadgeViewModel(BadgeFormatter badgeFormatter, Badge domainBadge, Dog domainDog)
        {
            InitBadgeViewModel(badgeFormatter, domainBadge, domainDog);
            IsAwarded = true;
        }

        public BadgeViewModel(BadgeFormatter badgeFormatter, Badge domainBadge, Date achievedOn, Dog domainDog, ILocalisedDateTimeProvider dateTimeProvider)
        {
            _dateTimeProvider = dateTimeProvider;

            InitBadgeViewModel(badgeFormatter, domainBadge, domainDog);
            IsAwarded = true;

            DateAchieved = achievedOn;
        }

        /// <summary>
        /// IsAwarded stays false for badges still in progress.
        /// </summary>
        public BadgeViewModel(BadgeFormatter badgeFormatter, BadgeInProgress badgeInProgress, Dog domainDog)
        {
            InitBadgeViewModel(badgeFormatter, badgeInProgress.Badge, domainDog);
            Progress = badgeInProgress.Progress;

            ProgressRemainingText = BadgeFormatter.MakeProgressMessage(badgeInProgress);
        }

        /// <summary>
        /// BadgeFormatter must be assigned before Title and Description, because both are made
        /// through that property.
        /// </summary>
        private void InitBadgeViewModel(BadgeFormatter badgeFormatter, Badge domainBadge, Dog domainDog)
        {
            DomainBadge = domainBadge;
            BadgeFormatter = badgeFormatter;
            Title = BadgeFormatter.MakeTitle(domainBadge);
            Description = BadgeFormatter.MakeDescription(domainDog, DomainBadge);
        }

        public Badge DomainBadge { get; set; }

        public BadgeFormatter BadgeFormatter { get; set; }

        public Progress Progress { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string AnimationFileName => BadgeAnimationLookup.GetFileNameForBadge(DomainBadge);

        public bool IsInvalid => DomainBadge == null;

        public bool IsAwarded { get; set; }

        public Date DateAchieved { get; set; }

        public string DateAchievedText
        {
            get
            {
                // Returns empty unless both a date and a provider exist; only the dated award
                // constructor sets the provider.
                if (DateAchieved == null || _dateTimeProvider == null)
                {
                    return string.Empty;
                }

                return _dateTimeProvider.Get(DateAchieved, DateTimeViewFormat.LongDate);
            }
        }

        public string ProgressRemainingText { get; set; }
    }
}
