using AlviVel.AwardService.DataTransfer.Dtos;
using AlviVel.Common.Time;
using AlviVel.Mobile.UI.Services.Localize.Time;

namespace AlviVel.Mobile.UI.ViewModels
{
    /// <summary>
    /// A badge as the album and detail pages show it: awarded (with or without the day it was
    /// achieved), in progress, or an empty placeholder that fills the last album row.
    /// </summary>
    public class BadgeViewModel
    {
        private readonly ILocalisedDateTimeProvider _dateTimeProvider;

        /// <summary>
        /// A placeholder: no badge behind it, so IsInvalid is true and every text is null.
        /// </summary>
        public BadgeViewModel()
        {
        }

        /// <summary>
        /// Awarded, with no date provider, so DateAchievedText is empty.
        /// </summary>
        public BadgeViewModel(CompletedBadgeDto completedBadge) : this(completedBadge, null)
        {
        }

        public BadgeViewModel(CompletedBadgeDto completedBadge, ILocalisedDateTimeProvider dateTimeProvider)
        {
            _dateTimeProvider = dateTimeProvider;

            InitBadgeViewModel(completedBadge);
            IsAwarded = true;
            DateAchieved = completedBadge.DateCompleted;
        }

        /// <summary>
        /// A badge in progress. IsAwarded stays false.
        /// </summary>
        public BadgeViewModel(InProgressBadgeDto inProgressBadge)
        {
            InitBadgeViewModel(inProgressBadge);
            ProportionalProgress = inProgressBadge.ProportionalProgress;
            ProgressRemainingText = inProgressBadge.ProgressRemainingText;
        }

        private void InitBadgeViewModel(BadgeDto badge)
        {
            Badge = badge;
            Title = badge.Title;
            Description = badge.Description;
        }

        public BadgeDto Badge { get; private set; }

        public BadgeAnimationDto AnimationDto => Badge?.Animation;

        public string AnimationFileName => AnimationDto?.FileName;

        public bool IsInvalid => Badge == null;

        public string Title { get; private set; }

        public string Description { get; private set; }

        public bool IsAwarded { get; private set; }

        /// <summary>
        /// Completion of a badge in progress, from 0 to 1.
        /// </summary>
        public double ProportionalProgress { get; private set; }

        public Date DateAchieved { get; private set; }

        /// <summary>
        /// Empty, not null, when the date or the provider is missing.
        /// </summary>
        public string DateAchievedText =>
            DateAchieved == null || _dateTimeProvider == null
                ? string.Empty
                : _dateTimeProvider.Get(DateAchieved, DateTimeViewFormat.LongDate);

        public string ProgressRemainingText { get; private set; }
    }
}
