/*
 * Turns a BadgeDescriptionFormat value into a description strategy, giving each new strategy the
 * localisation provider injected here.
 */
using System;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Localisation;

namespace AlviVel.Common.Domain.Badges
{
    public class BadgeDescriptionFormatStrategySelector : IConditionalSelector<BadgeDescriptionFormat, BadgeDescriptionFormatStrategy>
    {
        /// <summary>
        /// Shared by every strategy this selector creates; it cannot be null after construction.
        /// </summary>
        private readonly ILocalisationProvider _localisationProvider;

        public BadgeDescriptionFormatStrategySelector(ILocalisationProvider localisationProvider)
        {
            if (localisationProvider == null)
            {
                throw new ArgumentNullException(nameof(localisationProvider));
            }

            _localisationProvider = localisationProvider;
        }

        /// <summary>
        /// Builds a fresh strategy on every call rather than caching one; only ActivityGoalStreak
        /// and Distance are mapped, and any other value, including an undefined integer cast to the
        /// enum, throws ArgumentOutOfRangeException.
        /// </summary>
        public BadgeDescriptionFormatStrategy SelectUsing(BadgeDescriptionFormat format)
        {
            switch (format)
            {
                case BadgeDescriptionFormat.ActivityGoalStreak: return new ActivityGoalStreakFormatStrategy(_localisationProvider) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Domain.Badges.BadgeDescriptionFormatStrategy AlviVel.Common.Domain.Badges.BadgeDescriptionFormatStrategySelector::SelectUsing(AlviVel.Common.Domain.Badges.BadgeDescriptionFormat)' is null.");
                case BadgeDescriptionFormat.Distance: return new DistanceDiscriptionFormatStrategy(_localisationProvider) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Domain.Badges.BadgeDescriptionFormatStrategy AlviVel.Common.Domain.Badges.BadgeDescriptionFormatStrategySelector::SelectUsing(AlviVel.Common.Domain.Badges.BadgeDescriptionFormat)' is null.");
                default: throw new ArgumentOutOfRangeException();
            }
        }
    }
}
